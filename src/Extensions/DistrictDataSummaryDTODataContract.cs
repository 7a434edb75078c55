/*
 * Reads the id column into dictionaryID and dataValueSum into the DTO. The long cast needs a
 * 64-bit value, so a sum returned as int throws on unboxing.
 */
using System.Data;
using PelvoZa.libSvDTO;

namespace PelvoZa.DataAccess.Extensions
{
    public class DistrictDataSummaryDTODataContract
    {
        public static DistrictDataSummaryDTO DataContract(IDataReader rdr)
        {
            DistrictDataSummaryDTO dsDTO = new DistrictDataSummaryDTO
            {
                dictionaryID = (int)rdr["id"],
                dataValueSum= (long)rdr["dataValueSum"]
            };
            return (dsDTO);
        }
    }
}
