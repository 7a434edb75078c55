/*
 * Turns one row of a layer query into a LayerDTO: text columns go through ToString, flags and zoom
 * limits are unboxed directly, and three optional integer columns become -1 when empty. The reader
 * must already sit on a row, and each named column must exist, or the indexer throws.
 */
using System.Data.SqlClient;
using PelvoZa.libSvDTO;
using System;
using System.Data;
using PelvoZa.DataAccess.DTO;

namespace PelvoZa.DataAccess.Extensions
{
    public static class LayerDTODataContract
    {
      
        public static LayerDTO DataContract(IDataReader rdr)
        {
            LayerDTO item = new LayerDTO
            {
                layerid = (int)rdr["layerid"],
                prefix = rdr["layerprefix"].ToString(),
                layername = rdr["layername"].ToString(),
                layerabbr = rdr["layerabbr"].ToString(),
                source = rdr["layersource"].ToString(),
                layerYear = rdr["layerYear"].ToString(),
                totalshapes = Convert.ToInt32(rdr["totalshapes"]),
                zoommax = (int)rdr["zoommax"],
                zoommin = (int)rdr["zoommin"],
                defaultstrokecolor = rdr["defaultstrokecolor"].ToString(),
                defaultfillcolor = rdr["defaultfillcolor"].ToString(),
                isConfigLayer = (bool)rdr["isConfigLayer"],
                isGraphLayer = (bool)rdr["isGraphLayer"],
                isFindLayer = (bool)rdr["isFindLayer"],
                isStoreInMemory = (bool)rdr["isStoreInMemory"],
                isBuildLayer = (bool)rdr["isBuildLayer"]
            };
            // Empty text, as a null column prints, means the layer has no build index; -1 is
            // stored instead, and the same rule covers displayOrder and displayDictionaryID below.
            if (rdr["districtBuildIndex"].ToString().Equals(""))
            {
                item.districtBuildIndex = -1;
            }
            else
            {
                item.districtBuildIndex = (int)rdr["districtBuildIndex"];
            }
            if (rdr["displayOrder"].ToString().Equals(""))
            {
                item.displayOrder = -1;
            }
            else
            {
                item.displayOrder = (int)rdr["displayOrder"];
            }
            if (rdr["displayDictionaryID"].ToString().Equals(""))
            {
                item.displayDictionaryID = -1;
            }
            else
            {
                item.displayDictionaryID = (int)rdr["displayDictionaryID"];
            }
            return item;
        }
       

    }

}
