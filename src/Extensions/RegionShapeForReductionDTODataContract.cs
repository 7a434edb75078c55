/*
 * Pairs a region ID with its SqlGeography shape from the current row. Both casts throw on DBNull,
 * so the query must return non-null regionID and mapGeog values.
 */
using System.Data;
using Microsoft.SqlServer.Types;
using PelvoZa.libSvCommonUtilities;
using PelvoZa.LibDTO;
using PelvoZa.libSvDTO;

namespace PelvoZa.DataAccess.Extensions
{
    public static class RegionShapeForReductionDTODataContract
    {
        public static RegionShapeForReductionDTO DataContract(IDataReader rdr)
        {
            RegionShapeForReductionDTO shape = new RegionShapeForReductionDTO
            {
                regionID = (int)rdr["regionID"],
                mapGeog = (SqlGeography)rdr["mapGeog"]
            };
            return (shape);
        }
    }
}
