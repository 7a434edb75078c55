/*
 * Converts region models into RegionDTO objects, singly or across a list in the same order.
 */
using PelvoZa.libSvDTO;
using System.Collections.Generic;
using System.Linq;
using FENNELIN.Regions;

namespace PelvoZa.DataAccess.ExtensionsTS
{
    public static class ConvertRegionsModelToRegionDTO
    {
        public static List<RegionDTO> convertList(List<RegionsModel> itemList)
        {
            return itemList.Select(item => DataContract(item)).ToList();
        }
        
        /// <summary>
        /// Only the ID and the two center coordinates are copied; any other RegionDTO member keeps
        /// its default value.
        /// </summary>
        public static RegionDTO DataContract(RegionsModel item)
        {
            return new RegionDTO
            {
               
                regionID = item.RegionID,
                centerLatY = item.CenterLatY,
                centerLngX = item.CenterLngX,
               
               
                
            };
        }
    }
}
