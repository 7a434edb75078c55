/*
 * Maps a reader row to a GeographyListDTO that holds a single integer.
 */
using System.Data;
using System.Data.SqlTypes;
using Microsoft.SqlServer.Types;
using PelvoZa.libSvDTO;

namespace PelvoZa.DataAccess.Extensions
{
    public class GeographyListDTODataContract
    {
        public static GeographyListDTO DataContract(IDataReader rdr)
        {
            // The column must hold a single byte. It is unboxed as byte and then widened to int,
            // so any other stored type throws.
            var geoWkb = (int) (byte) rdr["geogsWkb"];

            GeographyListDTO geoDTO =
                new GeographyListDTO
                    {
                        geogWkb = geoWkb,
                    };           
            return (geoDTO);
        }
    }
}
