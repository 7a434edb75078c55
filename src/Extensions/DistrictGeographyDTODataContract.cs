/*
 * Copies the uogid column as text into the uogids property, so a DBNull yields an empty string.
 */
using System.Data;
using PelvoZa.libSvDTO;

namespace PelvoZa.DataAccess.Extensions
{
    public class DistrictGeographyDTODataContract
    {
        public static DistrictGeographyDTO DataContract(IDataReader rdr)
        {
            DistrictGeographyDTO dg = new DistrictGeographyDTO
            {
                uogids = rdr["uogid"].ToString()
            };
            return (dg);
        }
    }
}
