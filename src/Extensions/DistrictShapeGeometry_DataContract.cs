/*
 * Returns the mapGeom column cast to SqlGeometry. It needs a SqlDataReader and throws if the
 * column holds any other type.
 */
using Microsoft.SqlServer.Types;
using System.Data.SqlClient;

namespace PelvoZa.DataAccess.Extensions
{
    public static class DistrictShapeGeometry_DataContract
    {
        public static SqlGeometry DataContract(SqlDataReader rdr)
        {
            var dist = (SqlGeometry)rdr["mapGeom"];
            return dist;
        }
    }
}
