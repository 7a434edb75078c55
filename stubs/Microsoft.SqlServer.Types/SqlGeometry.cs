// Stand-in for SqlGeometry from Microsoft.SqlServer.Types (SQL Server's planar geometry type). The
// served package throws PlatformNotSupportedException for it on Linux, so this one keeps a
// NetTopologySuite geometry and hands the spatial work to it, with SQL Server's conventions:
// 1-based indexes, OGC type names, and a null instance whose members return null values.
using System;
using System.Data.SqlTypes;
using System.IO;
using Microsoft.SqlServer.Server;
using NetTopologySuite.Geometries;
using NetTopologySuite.Geometries.Utilities;

namespace Microsoft.SqlServer.Types
{
    [SqlUserDefinedType(Format.UserDefined, MaxByteSize = -1)]
    public class SqlGeometry : INullable, IBinarySerialize
    {
        private Geometry geometry;

        /// <summary>
        /// A null instance, as SQL Server's NULL geometry.
        /// </summary>
        public SqlGeometry()
        {
        }

        internal SqlGeometry(Geometry geometry)
        {
            this.geometry = geometry;
        }

        internal Geometry Geometry
        {
            get { return geometry; }
        }

        public bool IsNull
        {
            get { return geometry == null; }
        }

        public static SqlGeometry STGeomFromText(SqlChars geometryTaggedText, int srid)
        {
            return new SqlGeometry(ShapeFormat.FromText(geometryTaggedText, srid));
        }

        public static SqlGeometry STPointFromText(SqlChars pointTaggedText, int srid)
        {
            SqlGeometry point = STGeomFromText(pointTaggedText, srid);
            if (!(point.geometry is Point))
            {
                throw new FormatException("The well-known text is not a point.");
            }
            return point;
        }

        public SqlString STGeometryType()
        {
            return IsNull ? SqlString.Null : new SqlString(geometry.GeometryType);
        }

        public SqlInt32 STNumGeometries()
        {
            return IsNull ? SqlInt32.Null : new SqlInt32(geometry.NumGeometries);
        }

        public SqlGeometry STGeometryN(int n)
        {
            return Of(g => n >= 1 && n <= g.NumGeometries ? g.GetGeometryN(n - 1) : null);
        }

        public SqlInt32 STNumPoints()
        {
            return IsNull ? SqlInt32.Null : new SqlInt32(geometry.NumPoints);
        }

        public SqlGeometry STPointN(int n)
        {
            return Of(g => n >= 1 && n <= g.NumPoints ? g.Factory.CreatePoint(g.Coordinates[n - 1]) : null);
        }

        public SqlGeometry STStartPoint()
        {
            return STPointN(1);
        }

        public SqlGeometry STEndPoint()
        {
            return IsNull ? new SqlGeometry() : STPointN(geometry.NumPoints);
        }

        public SqlDouble STX
        {
            get { return geometry is Point point ? new SqlDouble(point.X) : SqlDouble.Null; }
        }

        public SqlDouble STY
        {
            get { return geometry is Point point ? new SqlDouble(point.Y) : SqlDouble.Null; }
        }

        public SqlGeometry STExteriorRing()
        {
            return Of(g => g is Polygon polygon ? AsLineString(polygon.Shell) : null);
        }

        public SqlInt32 STNumInteriorRing()
        {
            return geometry is Polygon polygon ? new SqlInt32(polygon.NumInteriorRings) : SqlInt32.Null;
        }

        public SqlGeometry STInteriorRingN(int n)
        {
            return Of(g => g is Polygon polygon && n >= 1 && n <= polygon.NumInteriorRings
                ? AsLineString(polygon.GetInteriorRingN(n - 1)) : null);
        }

        /// <summary>
        /// The bounding box as SQL Server builds it: (minX minY, maxX minY, maxX maxY, minX maxY).
        /// </summary>
        public SqlGeometry STEnvelope()
        {
            return Of(g =>
            {
                if (g.IsEmpty)
                {
                    return null;
                }
                Envelope env = g.EnvelopeInternal;
                return g.Factory.CreatePolygon(new[]
                {
                    new Coordinate(env.MinX, env.MinY), new Coordinate(env.MaxX, env.MinY),
                    new Coordinate(env.MaxX, env.MaxY), new Coordinate(env.MinX, env.MaxY),
                    new Coordinate(env.MinX, env.MinY)
                });
            });
        }

        public SqlGeometry MakeValid()
        {
            return Of(GeometryFixer.Fix);
        }

        public SqlBoolean STIsValid()
        {
            return IsNull ? SqlBoolean.Null : new SqlBoolean(geometry.IsValid);
        }

        /// <summary>
        /// Unions through a collection of both, so geometry collections are taken too.
        /// </summary>
        public SqlGeometry STUnion(SqlGeometry other)
        {
            return Of(other, (a, b) => a.Factory.CreateGeometryCollection(new[] { a, b }).Union());
        }

        public SqlGeometry STIntersection(SqlGeometry other)
        {
            return Of(other, (a, b) => a.Intersection(b));
        }

        public SqlGeometry STDifference(SqlGeometry other)
        {
            return Of(other, (a, b) => a.Difference(b));
        }

        public SqlBoolean STContains(SqlGeometry other)
        {
            return Test(other, (a, b) => a.Contains(b));
        }

        public SqlBoolean STWithin(SqlGeometry other)
        {
            return Test(other, (a, b) => a.Within(b));
        }

        public SqlBoolean STEquals(SqlGeometry other)
        {
            return Test(other, (a, b) => a.EqualsTopologically(b));
        }

        public SqlDouble STLength()
        {
            return IsNull ? SqlDouble.Null : new SqlDouble(geometry.Length);
        }

        public SqlDouble STArea()
        {
            return IsNull ? SqlDouble.Null : new SqlDouble(geometry.Area);
        }

        /// <summary>
        /// Null for anything but polygons, as in SQL Server.
        /// </summary>
        public SqlGeometry STCentroid()
        {
            return Of(g => g is IPolygonal ? g.Centroid : null);
        }

        public SqlGeometry STPointOnSurface()
        {
            return Of(g => g.InteriorPoint);
        }

        public SqlChars STAsText()
        {
            return IsNull ? SqlChars.Null : new SqlChars(ToString().ToCharArray());
        }

        public override string ToString()
        {
            return IsNull ? "Null" : geometry.AsText();
        }

        /// <summary>
        /// Writes the SRID and then well-known binary, unlike the real SqlGeometry, whose UDT bytes
        /// are SQL Server's own serialization format, so bytes written by one are not the format
        /// the other reads.
        /// </summary>
        public void Write(BinaryWriter w)
        {
            ShapeFormat.Write(w, geometry);
        }

        public void Read(BinaryReader r)
        {
            geometry = ShapeFormat.Read(r);
        }

        private static LineString AsLineString(LineString ring)
        {
            return ring.Factory.CreateLineString(ring.CoordinateSequence.Copy());
        }

        private SqlGeometry Of(Func<Geometry, Geometry> work)
        {
            Geometry result = IsNull ? null : work(geometry);
            if (result != null)
            {
                result.SRID = geometry.SRID;
            }
            return new SqlGeometry(result);
        }

        /// <summary>
        /// The other instance's SRID is ignored and the result takes this one's, whereas the real
        /// SqlGeometry returns null when the two SRIDs differ.
        /// </summary>
        private SqlGeometry Of(SqlGeometry other, Func<Geometry, Geometry, Geometry> work)
        {
            return other.IsNull ? new SqlGeometry() : Of(g => work(g, other.geometry));
        }

        /// <summary>
        /// As with Of above, differing SRIDs still give a true or false result here, where the real
        /// SqlGeometry returns null.
        /// </summary>
        private SqlBoolean Test(SqlGeometry other, Func<Geometry, Geometry, bool> test)
        {
            return IsNull || other.IsNull ? SqlBoolean.Null : new SqlBoolean(test(geometry, other.geometry));
        }
    }
}
