/*
 * Groups a polygon's outer points as SqlGeometry values together with a list of its interior
 * rings.
 */
using System.Collections.Generic;
using Microsoft.SqlServer.Types;

namespace PelvoZa.DataAccess.SQLServerTypes
{
    public class Polygon
    {
        public List<SqlGeometry> polyPoints { get; set; }

        public List<interiorRing> irRingList { get; set; }
    }
}
