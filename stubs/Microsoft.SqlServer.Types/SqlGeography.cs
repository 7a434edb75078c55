// Stand-in for SqlGeography from Microsoft.SqlServer.Types (SQL Server's round-earth geography
// type), which the served package cannot run on Linux. It keeps a NetTopologySuite geometry whose X
// is the longitude and Y the latitude, and measures areas on a sphere the size of the earth.
using System;
using System.Data.SqlTypes;
using System.IO;
using Microsoft.SqlServer.Server;
using NetTopologySuite.Geometries;

namespace Microsoft.SqlServer.Types
{
    [SqlUserDefinedType(Format.UserDefined, MaxByteSize = -1)]
    public class SqlGeography : INullable, IBinarySerialize
    {
        /// <summary>
        /// The WGS 84 equatorial radius in metres.
        /// </summary>
        private const double earthRadius = 6378137;

        private Geometry geography;

        /// <summary>
        /// A null instance, as SQL Server's NULL geography.
        /// </summary>
        public SqlGeography()
        {
        }

        public bool IsNull
        {
            get { return geography == null; }
        }

        public static SqlGeography STGeomFromText(SqlChars geometryTaggedText, int srid)
        {
            SqlGeography read = new SqlGeography();
            read.geography = ShapeFormat.FromText(geometryTaggedText, srid);
            return read;
        }

        /// <summary>
        /// The area in square metres: each polygon's shell less its holes.
        /// </summary>
        public SqlDouble STArea()
        {
            if (IsNull)
            {
                return SqlDouble.Null;
            }
            double area = 0;
            for (int i = 0; i < geography.NumGeometries; i++)
            {
                if (geography.GetGeometryN(i) is Polygon polygon)
                {
                    area += RingArea(polygon.Shell);
                    foreach (LineString hole in polygon.Holes)
                    {
                        area -= RingArea(hole);
                    }
                }
            }
            return new SqlDouble(area);
        }

        public override string ToString()
        {
            return IsNull ? "Null" : geography.AsText();
        }

        public void Write(BinaryWriter w)
        {
            ShapeFormat.Write(w, geography);
        }

        public void Read(BinaryReader r)
        {
            geography = ShapeFormat.Read(r);
        }

        /// <summary>
        /// The spherical excess of a ring, summed edge by edge from longitudes and latitudes in
        /// degrees.
        /// </summary>
        private static double RingArea(LineString ring)
        {
            double sum = 0;
            Coordinate[] points = ring.Coordinates;
            for (int i = 0; i + 1 < points.Length; i++)
            {
                double lng1 = points[i].X * Math.PI / 180, lng2 = points[i + 1].X * Math.PI / 180;
                double lat1 = points[i].Y * Math.PI / 180, lat2 = points[i + 1].Y * Math.PI / 180;
                sum += (lng2 - lng1) * (2 + Math.Sin(lat1) + Math.Sin(lat2));
            }
            return Math.Abs(sum * earthRadius * earthRadius / 2);
        }
    }
}
