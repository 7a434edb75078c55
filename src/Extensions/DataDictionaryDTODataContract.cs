/*
 * Fills a DataDictionaryDTO from the current row in one initializer; dictionaryID and isDisplay
 * are unboxed directly, so a null or differently typed value there throws, while text columns pass
 * through ToString.
 */
using PelvoZa.libSvDTO;
using System.Data;

namespace PelvoZa.DataAccess.Extensions
{
    public static class DataDictionaryDTODataContract
    {
        public static DataDictionaryDTO DataContract(IDataReader rdr)
        {
            DataDictionaryDTO item = new DataDictionaryDTO
            {
                dictionaryID = (int)rdr["dictionaryID"],
                fieldName = rdr["fieldName"].ToString(),
                dataSource = rdr["dataSource"].ToString(),
                dataType = rdr["dataType"].ToString(),
                detailDesc = rdr["detailDesc"].ToString(),
                isDisplay = (bool)rdr["isDisplay"]

            };

            return item;
        }
    }

}
