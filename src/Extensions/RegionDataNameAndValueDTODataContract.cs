/*
 * Copies a field name and its value, both read as text, into a RegionDataNameAndValueDTO; with no
 * access modifier the class is internal.
 */
using PelvoZa.libSvDTO;
using System.Data;

namespace PelvoZa.DataAccess.Extensions
{
    class RegionDataNameAndValueDTODataContract
    {
        public static RegionDataNameAndValueDTO DataContract(IDataReader rdr)
        {
            RegionDataNameAndValueDTO item = new RegionDataNameAndValueDTO
            {
                fieldName = rdr["fieldName"].ToString(),
                dataValue = rdr["dataValue"].ToString()
            };
            return item;
        }
    }

}
