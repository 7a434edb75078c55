/*
 * Translates RegionDataValuesModel objects into RegionDataDTO objects field by field, with LayerID
 * becoming sourceLayerID.
 */
using System.Collections.Generic;
using System.Linq;
using FENNELIN.RegionDataValues;
using PelvoZa.libSvDTO;

namespace PelvoZa.DataAccess.ExtensionsTS
{
    public static class ConvertRegionDataValuesModelToRegionDataDTO
    {
        public static List<RegionDataDTO> convertList(List<RegionDataValuesModel> itemList)
        {
            // Produces a new list in input order. A null itemList makes the query throw
            // ArgumentNullException, and a null element throws inside DataContract.
            var retItems = (from item in itemList
                            select DataContract(item)).ToList();
            return (retItems);
        }

        public static RegionDataDTO DataContract(RegionDataValuesModel item)
        {
            RegionDataDTO dto = new RegionDataDTO
            {
                regionID = item.RegionID,
                dictionaryID = item.DictionaryID,
                dataValue = item.DataValue,
                sourceLayerID = item.LayerID
            };
            return (dto);
        }
    }
}
