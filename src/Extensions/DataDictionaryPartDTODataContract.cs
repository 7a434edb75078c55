/*
 * Maps a reader row to a DataDictionaryPartDTO. The unboxing casts need dataID and parent to hold
 * int values and isData and isChildRequired to hold boolean values, and they throw on DBNull.
 */
using System.Data;
using PelvoZa.libSvDTO;

namespace PelvoZa.DataAccess.Extensions
{
    public static class DataDictionaryPartDTODataContract
    {
        public static DataDictionaryPartDTO DataContract(IDataReader rdr)
        {
            DataDictionaryPartDTO dataPartDTO = new DataDictionaryPartDTO
            {
                dataID = (int)rdr["dataID"],
                dataItem = rdr["dataItem"].ToString(),
                isData = (bool)rdr["isData"],
                parent = (int)rdr["parent"],
                isChildRequired = (bool)rdr["isChildRequired"],
            };
            return (dataPartDTO);
        }
    }
}
