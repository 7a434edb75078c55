/*
 * Carries one region row: its ID, a center point as longitude and latitude, a SqlGeometry shape
 * and a bounding box.
 */
using Microsoft.SqlServer.Types;
using PelvoZa.libSvDTO;

namespace PelvoZa.DataAccess.DTO
{
    public class SQLRegionDTO
    {
        public int regionID { get; set;}
        public double centerLngX { get; set; }
        public double centerLatY { get; set; }
        public SqlGeometry mapGeom { get; set; }
        public BoundingBoxDTO boundingBox { get; set; }
    }
}
