// Stand-in for SQLSpatialTools.GeometryCollectionAggregate, a SQL Server aggregate that is not
// served as a package: it collects the geometries it accumulates into one geometry collection.
using System.Collections.Generic;
using Microsoft.SqlServer.Types;
using NetTopologySuite.Geometries;

namespace SQLSpatialTools
{
    public class GeometryCollectionAggregate
    {
        private List<Geometry> geometries;
        private int srid;

        public void Init()
        {
            geometries = new List<Geometry>();
        }

        /// <summary>
        /// Null geometries are skipped; the collection takes the SRID of the last one accumulated.
        /// </summary>
        public void Accumulate(SqlGeometry geometry)
        {
            if (!geometry.IsNull)
            {
                geometries.Add(geometry.Geometry);
                srid = geometry.Geometry.SRID;
            }
        }

        public SqlGeometry Terminate()
        {
            GeometryCollection collection = new GeometryFactory().CreateGeometryCollection(geometries.ToArray());
            collection.SRID = srid;
            return new SqlGeometry(collection);
        }
    }
}
