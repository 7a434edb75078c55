/*
 * Reads the retWkt column as text and stores it after CompressionManager.Compress, so consumers
 * receive the compressed form, not raw WKT.
 */
using System.Data;
using Microsoft.SqlServer.Types;
using PelvoZa.libSvDTO;

namespace PelvoZa.DataAccess.Extensions
{
    public static class DistrictShapeDTODataContract
    {
        public static DistrictShapeDTO DataContract(IDataReader rdr)
        {
            DistrictShapeDTO districtShapeDTO = new DistrictShapeDTO
            {
                districtShape = libSvCommonUtilities.CompressionManager.Compress(rdr["retWkt"].ToString())
            };
            return (districtShapeDTO);
        }
    }
}
