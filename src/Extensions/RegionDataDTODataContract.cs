/*
 * Maps a reader row to a RegionDataDTO, casting the layer, dictionary and region IDs to int and
 * keeping the value as text. With no access modifier, the class is internal to this assembly.
 */
using System.Data;
using PelvoZa.libSvDTO;

namespace PelvoZa.DataAccess.Extensions
{
    class RegionDataDTODataContract
    {
        public static RegionDataDTO DataContract(IDataReader rdr)
        {
            RegionDataDTO dataDTO = new RegionDataDTO
            {
                sourceLayerID = (int)rdr["sourceLayerID"],
                dictionaryID = (int)rdr["dictionaryID"],
                regionID = (int)rdr["regionID"],
                dataValue = rdr["dataValue"].ToString(),
            };
            return (dataDTO);
        }
    }
}
