/*
 * Copies allocation models field by field into RegionDataAllocationsDTO objects, one at a time or
 * over a whole list.
 */
using PelvoZa.libSvDTO;
using System.Collections.Generic;
using System.Linq;
using FENNELIN.RegionDataAllocations;

namespace PelvoZa.DataAccess.ExtensionsTS
{
    public static class ConvertRegionDataAllocationsModelToRegionDataAllocationsDTO
    {
        /// <summary>
        /// Runs each element through DataContract into a new list of the same length and order; a
        /// null list makes Select throw.
        /// </summary>
        public static List<RegionDataAllocationsDTO> convertList(List<RegionDataAllocationsModel> itemList)
        {
            return itemList.Select(item => DataContract(item)).ToList();
        }
        
        public static RegionDataAllocationsDTO DataContract(RegionDataAllocationsModel item)
        {
            return new RegionDataAllocationsDTO
            {
                targetLayerID = item.TargetLayerID,
                targetRegionID = item.TargetRegionID,
                sourceLayerID = item.SourceLayerID,
                sourceRegionID = item.SourceRegionID,
                allocationRatio = item.AllocationRatio,
                squareFootage = item.SquareFootage
                
            };
        }
    }
}
