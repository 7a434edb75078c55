/*
 * Reduces region-to-block models to their BlockUogID values, one int per model in list order;
 * convertList applies DataContract to each element.
 */
using System.Collections.Generic;
using System.Linq;
using FENNELIN.RegionToBlockUogIDs;

namespace PelvoZa.DataAccess.ExtensionsTS
{
    public static class ConvertRegionToBlockUogIDsModelToShapeUogIDDTO
    {
        public static List<int> convertList(List<RegionToBlockUogIDsModel> itemList)
        {
            return itemList.Select(item => DataContract(item)).ToList();
        }
         
        
        public static int DataContract(RegionToBlockUogIDsModel item)
        {
            return item.BlockUogID;
        }
    }
}
