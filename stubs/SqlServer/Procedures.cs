// Part of the SQL Server stand-in: the stored procedures that the data-access library calls, each
// written as SQLite statements over the tables of the loaded script. Values come in as
// parameters; a comma-separated list is split in SQL.
using System.Collections.Generic;
using System.Linq;

namespace SqlServer
{
    public static class Procedures
    {
        private const string regionColumns = "SELECT regionID, centerLngX, centerLatY, mapGeom ";
        private const string inView = "@iZoomlevel @iLayerID @iNorth @iEast @iSouth @iWest";
        private const string regionsInView =
            regionColumns + "FROM [{@iLayerID}Regions] WHERE intersects(mapGeom, @iWest, @iSouth, @iEast, @iNorth)";

        private static readonly List<Procedure> all = new List<Procedure>
        {
            new Procedure("usp_tl10GetLayers10", "", "SELECT * FROM tl10Layers10"),
            new Procedure("usp_tl10GetDistrictPlanTypes10", "", "SELECT * FROM tl10DistrictPlanTypes10"),
            new Procedure("usp_tl10GetRegionsShapesInView10", inView, regionsInView),
            new Procedure("usp_tl10GetRegionsDataInView10", inView, regionsInView),
            new Procedure("usp_tl10GetRegionsDataInView10", "@iTargetLayerID @iRegionIDList @iSourceLayerIDList @iDictionaryIDList",
                "SELECT sourceLayerID, dictionaryID, regionID, dataValue FROM tl10RegionData10 WHERE layerID = @iTargetLayerID"
                + " AND regionID IN " + List("@iRegionIDList") + " AND sourceLayerID IN " + List("@iSourceLayerIDList")
                + " AND dictionaryID IN " + List("@iDictionaryIDList")),
            new Procedure("fennelin_GetShapeRegionIDs", "@sqlGeom @tableName",
                "SELECT regionID FROM [{@tableName}] WHERE intersects(mapGeom, @sqlGeom)"),
            new Procedure("fennelin_GetRegionListShapes", "@tableName @regionIDList",
                regionColumns + "FROM [{@tableName}] WHERE regionID IN " + List("@regionIDList")),
            new Procedure("usp_moGetRegions", "@iLayerID", regionColumns + "FROM [{@iLayerID}Regions]"),
            new Procedure("usp_UpdateRegion", "@iLayerID @iRegionID @iCenterLngX @iCenterLatY @iMapObject @iLatYmax @iLngXmax @iLatYmin @iLngXmin",
                "UPDATE [{@iLayerID}Regions] SET centerLngX = @iCenterLngX, centerLatY = @iCenterLatY, mapGeom = @iMapObject,"
                + " latYmax = @iLatYmax, lngXmax = @iLngXmax, latYmin = @iLatYmin, lngXmin = @iLngXmin WHERE regionID = @iRegionID;"
                + regionColumns + "FROM [{@iLayerID}Regions] WHERE regionID = @iRegionID"),
            new Procedure("usp_tl10GetRegionData10", "@iLayerID @iRegionID",
                "SELECT d.fieldName, r.dataValue FROM tl10RegionData10 r JOIN [{@iLayerID}Dictionary] d ON d.dictionaryID = r.dictionaryID"
                + " WHERE r.layerID = @iLayerID AND r.sourceLayerID = @iLayerID AND r.regionID = @iRegionID"),
            new Procedure("usp_tl10GetRegionsName10", "@targetLayerID @regionIDList @dictionaryID",
                "SELECT sourceLayerID, dictionaryID, regionID, dataValue FROM tl10RegionData10 WHERE layerID = @targetLayerID"
                + " AND sourceLayerID = @targetLayerID AND dictionaryID = @dictionaryID AND regionID IN " + List("@regionIDList")),
            new Procedure("usp_tl10GetDistrictDataSummary10", "@iDistrictID @iRegionIDList @iSourceLayerIDList @iDictionaryIDList",
                "SELECT sourceLayerID, dictionaryID, @iDistrictID AS regionID, SUM(dataValue) AS dataValue FROM tl10RegionData10"
                + " WHERE layerID = sourceLayerID AND regionID IN " + List("@iRegionIDList") + " AND sourceLayerID IN "
                + List("@iSourceLayerIDList") + " AND dictionaryID IN " + List("@iDictionaryIDList") + " GROUP BY sourceLayerID, dictionaryID"),
            new Procedure("usp_tl10GetACSDictionaryIDs10", "@iTableIDList",
                "SELECT CAST(dictionaryID AS TEXT) FROM tl10ACSReportDefinition10 WHERE instr(',' || @iTableIDList || ',', ',' || tblid || ',') > 0"),
            new Procedure("usp_tl10GetACSReportDefinition10", "", "SELECT * FROM tl10ACSReportDefinition10"),
            new Procedure("usp_tl10GetCensusGeometry10", "", "SELECT uogid, doj00, parentid, layerid, uogtype FROM tl10CensusGeometry10"),
            new Procedure("usp_tl10GetGeographiesFromUogIDList10", "@uogIDList",
                "SELECT mapGeog FROM tl10CensusGeometry10 WHERE uogid IN " + List("@uogIDList")),
            new Procedure("usp_tl10GetGeometriesFromUogIDList10", "@uogIDList",
                "SELECT mapGeom FROM tl10CensusGeometry10 WHERE uogid IN " + List("@uogIDList")),
            new Procedure("usp_tl10GetShapeUogIDs10", "@wkt @layerID",
                "SELECT uogid FROM tl10CensusGeometry10 WHERE layerid = @layerID AND intersects(mapGeom, @wkt)"),
            new Procedure("usp_tl10GetDistrictGeographyShapesByLayer10", "@ilayerID",
                "SELECT regionID, mapGeog FROM tl10All10Geo WHERE layerid = @ilayerID"),
            new Procedure("usp_tl10GetCountyShapes10", "",
                "SELECT name, CAST(mapGeom AS TEXT) AS wkt, centerLngX, centerLatY FROM tl10county10Regions"),
            new Procedure("usp_tl10GetLayerFieldData10", "@iLayerID",
                "SELECT @iLayerID AS layerid, dictionaryID AS dictionaryid, fieldName FROM [{@iLayerID}Dictionary]"),
            new Procedure("usp_tl10GetDataDictionaryParts10", "", "SELECT * FROM tl10DataDictionaryParts10"),
            new Procedure("usp_tl10GetDataDictionaryDenominators10", "@iDataPartIDList",
                "SELECT denomDictionaryID FROM tl10DataDictionaryDenominators10 WHERE dataID IN " + List("@iDataPartIDList"))
        };

        /// <summary>
        /// The procedure of that name that takes exactly these parameters, or null.
        /// </summary>
        public static Procedure Find(string name, IEnumerable<string> parameters)
        {
            return all.FirstOrDefault(p => p.Matches(name, parameters));
        }

        /// <summary>
        /// The IDs of a comma-separated list parameter, as a subquery.
        /// </summary>
        private static string List(string parameter)
        {
            return "(SELECT value FROM json_each('[' || " + parameter + " || ']'))";
        }
    }
}
