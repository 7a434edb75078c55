/*
 * Maps the current reader row to an ACSDistrictSummaryDataDTO, casting dictionaryID to int and
 * keeping dataValue as text. A DBNull or non-int dictionaryID makes the cast throw.
 */
using System.Data;
using PelvoZa.libSvDTO;

namespace PelvoZa.DataAccess.Extensions
{
    public static class ACSDistrictSummaryDTODataContract
    {
        public static ACSDistrictSummaryDataDTO DataContract(IDataReader rdr)
        {
            ACSDistrictSummaryDataDTO dsDTO =
            new ACSDistrictSummaryDataDTO
            {
                dictionaryID = (int)rdr["dictionaryID"],
                dataValue = rdr["dataValue"].ToString(),
            };
            return (dsDTO);
        }
    }
}
