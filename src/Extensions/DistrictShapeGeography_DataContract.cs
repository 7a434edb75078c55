/*
 * Returns the current row's mapGeog column as a SqlGeography; a null or non-geography value makes
 * the cast throw.
 */
using Microsoft.SqlServer.Types;
using System.Data.SqlClient;

namespace PelvoZa.DataAccess.Extensions
{
    public static class DistrictShapeGeography_DataContract
    {
        public static SqlGeography DataContract(SqlDataReader rdr)
        {
            SqlGeography returnGeography = (SqlGeography)rdr["mapGeog"];
           
            return returnGeography;
        }
    }
}
