/*
 * Runs the data-access layer from the console in a fixed order: the lookup tables are loaded
 * through DAL_Global before anything else, then layers come from DAL_Global's static table, while
 * regions and region data come through one DAL_CensusData instance, with one printed line per
 * returned item.
 */
using System;
using PelvoZa.DataAccess;
using PelvoZa.DataAccess.DTO;
using PelvoZa.libSvDTO;

namespace Example
{
    /// <summary>
    /// Loads the lookups, then prints the layers, the counties in a view box and one county's data.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            DAL_Global.InitializeLocalStorageOfDatabaseLookupTables();
            DAL_CensusData censusData = new DAL_CensusData();

            foreach (LayerDTO layer in DAL_Global.TableLayers)
            {
                Console.WriteLine("layer " + layer.layerid + ": " + layer.layername + " (" + DAL_Global.GetRegionTableNameFromLayerID(layer.layerid) + ")");
            }
            foreach (SQLRegionDTO region in censusData.GetRegionsShapesInView(12, 1, 30.8, -96.2, 30.2, -97.8))
            {
                Console.WriteLine("region " + region.regionID + " in view: " + region.mapGeom);
            }
            // Each returned entry pairs a field name with its value, and that value is text rather
            // than a number.
            foreach (RegionDataNameAndValueDTO data in censusData.GetRegionData(1, 1))
            {
                Console.WriteLine("region 1 " + data.fieldName + " = " + data.dataValue);
            }
        }
    }
}
