/*
 * Loads the lookup tables for layers, district plan types and per-layer data dictionaries once
 * from DAL_CensusData, and answers layer queries from those in-memory static lists.
 * InitializeLocalStorageOfDatabaseLookupTables must run before any lookup method, because until
 * then the fields are null and every query over them throws. The prefix lookup also feeds the
 * region table name builder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelvoZa.DataAccess;
using PelvoZa.libSvCommonUtilities;
using PelvoZa.libSvDTO;

namespace PelvoZa.DataAccess
{
    public static class DAL_Global
    {
        public static List<LayerDTO> TableLayers;
        public static List<DistrictPlanTypeDTO> TableDistrictPlanTypes;
        public static Dictionary<int, List<DataDictionaryDTO>> TableLayerDictionaries;

        /// <summary>
        /// Assigns all three static fields again on each call. The dictionary is rebuilt from
        /// scratch, so repeat calls drop old entries, but a layerid repeated within TableLayers
        /// makes Add throw.
        /// </summary>
        public static void InitializeLocalStorageOfDatabaseLookupTables()
        {
            DAL_CensusData cdd = new DAL_CensusData();
            TableLayers = cdd.GetLayers();
            TableDistrictPlanTypes = cdd.GetDistrictPlanTypes();
            TableLayerDictionaries = new Dictionary<int, List<DataDictionaryDTO>>();
            foreach (var lyrTemp in TableLayers)
            {
                TableLayerDictionaries.Add(lyrTemp.layerid,
                                           cdd.GetLayerDataDictionary(lyrTemp.layerid));
            }

        }

        public static string GetRegionTableNameFromLayerID(int layerID)
        {
            string ret = GetPrefixFromLayerID(layerID) + "Regions";
            return (ret);
        }

        public static string GetPrefixFromLayerID(int layerID)
        {
            string retPrefix;
            try
            {
                // First throws when no layer matches, and that exception is caught below.
                retPrefix =
                    (from lyr in TableLayers
                     where lyr.layerid == layerID
                     select lyr.prefix).First();
                // A matching row with a null prefix is treated like a missing layer. The throw
                // lands in the catch, which then tries the fixed fallback IDs.
                if (null == retPrefix)
                {
                    throw (new Exception("Error converting layerID to prefix for layerID [" + layerID + "]"));
                }
            }
            catch
            {
                // these layers don't exist in the main layer dictionary
                if (25 == layerID) return ("tl10stateroads10");
                if (26 == layerID) return ("tl10expressways10");
                if (27 == layerID) return ("tl10shoreline10");

                // Any other ID gets a new exception, and the original exception is discarded.
                throw (new Exception("Error converting layerID to prefix for layerID [" + layerID + "]"));
            }
            return(retPrefix);
        }

        public static int GetDisplayDictionaryIDFromLayerID(int layerID)
        {

            // First throws when layerID is absent, and unlike the prefix lookup there is no
            // fallback here or in IsConfigLayer.
            int retDisplayDictionaryID = 
                (from lyr in TableLayers
                     where lyr.layerid == layerID
                 select lyr.displayDictionaryID).First();
            return (retDisplayDictionaryID);
        }

        public static bool IsConfigLayer(int layerID)
        {
            bool retIsConfigLayer = 
                (from lyr in TableLayers
                     where lyr.layerid == layerID
                 select lyr.isConfigLayer).First();
            return (retIsConfigLayer);
        }

        public static string GetDictionaryFieldName(int layerID, int dictionaryID)
        {
            // An unknown layerID makes the indexer throw KeyNotFoundException. An unknown
            // dictionaryID within a known layer returns the sentinel string below instead.
            string retFieldName =
                (from dict in TableLayerDictionaries[layerID]
                    where dict.dictionaryID == dictionaryID
                    select dict.fieldName).FirstOrDefault();
            if (null != retFieldName)
            {
                return (retFieldName);
            }
            return ("FieldNameNotFound");
        }
    }
}
