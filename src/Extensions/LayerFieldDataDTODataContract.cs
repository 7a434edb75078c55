/*
 * Maps the current row into a LayerFieldDataDTO that pairs a layer ID and a dictionary ID, both
 * unboxed as int, with the field name read as text.
 */
using PelvoZa.libSvDTO;
using System.Data;

namespace PelvoZa.DataAccess.Extensions
{
    public static class LayerFieldDataDTODataContract
    {
        public static LayerFieldDataDTO DataContract(IDataReader rdr)
        {
            LayerFieldDataDTO item = new LayerFieldDataDTO
            {
                layerID = (int)rdr["layerid"],
                dictionaryID = (int)rdr["dictionaryid"],
                fieldName = rdr["fieldName"].ToString()
            };
            return item;
        }
        
    }
}
