/*
 * Holds the SqlGeometry points of one interior ring of a Polygon.
 */
using System.Collections.Generic;
using Microsoft.SqlServer.Types;

namespace PelvoZa.DataAccess.SQLServerTypes
{
    public class interiorRing
    {
        public List<SqlGeometry> irPoints { get; set; }
    }
}
