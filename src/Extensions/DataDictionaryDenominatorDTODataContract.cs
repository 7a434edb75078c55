/*
 * Reads just the denomDictionaryID column of the current row into a new
 * DataDictionaryDenominatorDTO; the column must hold an int, or the unboxing cast throws.
 */
using PelvoZa.libSvDTO;
using System.Data;

namespace PelvoZa.DataAccess.Extensions
{
    public static class DataDictionaryDenominatorDTODataContract
    {
        public static DataDictionaryDenominatorDTO DataContract(IDataReader rdr)
        {
            DataDictionaryDenominatorDTO item = new DataDictionaryDenominatorDTO
            {
                denominatorDictionaryID = (int)rdr["denomDictionaryID"]

            };
            return item;
        }
        
    }
}
