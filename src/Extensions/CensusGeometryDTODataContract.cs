/*
 * Builds a CensusGeometryDTO from the reader's current row, reading each column by name and
 * unboxing ints directly, so those columns must already hold int values or the cast throws.
 */
using PelvoZa.libSvDTO;
using System;
using System.Data;

namespace PelvoZa.DataAccess.Extensions
{
    public static class CensusGeometryDTODataContract
    {
        public static CensusGeometryDTO DataContract(IDataReader rdr)
        {

            CensusGeometryDTO item = new CensusGeometryDTO();

            item.uogID = (int)rdr["uogid"];
            item.doj00 = rdr["doj00"].ToString();
            // Empty text, as a null column prints, maps the parent ID to -1 so the int field never
            // sees DBNull.
            if (rdr["parentid"].ToString().Equals(""))
            {
                item.parentUogID = -1;
            }
            else
            {
                item.parentUogID = (int)rdr["parentid"];
            }
            if (rdr["layerid"].ToString().Equals(""))
            {
                item.layerID = -1;
            }
            else
            {
                item.layerID = (int)rdr["layerid"];
            }
            item.uogType = (int)rdr["uogtype"];
            
            return item;

        }
    }

}
