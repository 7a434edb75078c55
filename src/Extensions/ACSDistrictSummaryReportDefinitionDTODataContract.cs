/*
 * Builds one report-definition DTO from the current reader row by reading columns by name. The
 * reader must already be positioned on a row.
 */
using System.Data;
using PelvoZa.libSvDTO;

namespace PelvoZa.DataAccess.Extensions
{
    public static class ACSDistrictSummaryReportDefinitionDTODataContract
    {
        public static ACSDistrictSummaryReportDefinitionDTO DataContract(IDataReader rdr)
        {
            // The reader column tblid fills tableID. The int casts on dictionaryID, level and
            // parentDictionaryID throw on DBNull, whereas the string fields go through ToString,
            // so a DBNull there becomes an empty string.
            ACSDistrictSummaryReportDefinitionDTO acsReportDef = new ACSDistrictSummaryReportDefinitionDTO
                                              {
                                                  detailDesc = rdr["detailDesc"].ToString(),
                                                  dictionaryID = (int) rdr["dictionaryID"],
                                                  tableID = rdr["tblid"].ToString(),
                                                  header = rdr["header"].ToString(),
                                                  level =(int)rdr["level"],
                                                  parentDictionaryID = (int)rdr["parentDictionaryID"],
                                                  stateWide = rdr["stateWide"].ToString(),
                                                  stateWidePercent = rdr["stateWidePercent"].ToString(),
                                                  subject_area = rdr["subject_area"].ToString()
                                              };

            return (acsReportDef);
        }
    }
}
