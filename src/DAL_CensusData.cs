/*
 * Reads and writes census map data in SQL Server: regions, shapes, data summaries, dictionaries
 * and layers. Almost every public method follows one pattern. It gets a fresh, unopened connection
 * from Connect, builds a stored-procedure command, opens the connection, and streams the rows
 * through a matching DataContract helper into a list it returns. There is no per-instance state,
 * so callers may use the methods in any order. The exceptions are
 * UpdateDistrictGeographyShapesByLayer and GetLayerDataDictionary, which run plain SQL text, and
 * GetLayers, which appends three fixed layers to what the database returns.
 * RetryConnectionFailures can wrap a call so that it is repeated when SQL Server reports a
 * timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data;
using System.Configuration;
using Microsoft.SqlServer.Types;
using PelvoZa.libSvDTO;
using PelvoZa.LibDTO;
using PelvoZa.DataAccess.SQLServerTypes;
using PelvoZa.DataAccess.Extensions;
using PelvoZa.DataAccess.DTO;

namespace PelvoZa.DataAccess
{
    /// <summary>
    /// Holds only a constant and no instance fields. Each call therefore depends only on its
    /// arguments, the configured connection string and the database, and every method creates and
    /// disposes its own connection.
    /// </summary>
    public class DAL_CensusData
    {
        /// <summary>
        /// Number of retries RetryConnectionFailures allows after a first timeout. With its
        /// post-increment check, 3 means the wrapped function runs at most 4 times in all.
        /// </summary>
        private const int maxRetryAttempts = 3;

        #region ChooseGeographyMap 12-15-2011
        /// <summary>
        /// Sends a zoom level, a layer id and the four edges of a viewport to the stored procedure,
        /// and turns each returned row into a SQLRegionDTO. Which regions fall in the box at that
        /// zoom is decided by the procedure. No rows gives an empty list, never null.
        /// </summary>
        public List<SQLRegionDTO> xgetRegionsInView(double iZoomlevel, int iLayerID, double iNorth, double iEast, double iSouth, double iWest)
        {
            List<SQLRegionDTO> eRegionList = new List<SQLRegionDTO>();
            string EXEC = "usp_tl10GetRegionsDataInView10";
            // Connect hands back an unopened connection. The using block closes and disposes it
            // even when the command, the reader or the row mapping throws, so a failed call leaves
            // no open connection behind.
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;
                // AddWithValue infers each SQL type from the .NET value, so these doubles and ints
                // go over as float and int. The names must match the procedure's parameter names
                // or SQL Server rejects the call.
                SqlParameter pZoomlevel = cmd.Parameters.AddWithValue("iZoomlevel", iZoomlevel);
                pZoomlevel.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pLayerID = cmd.Parameters.AddWithValue("iLayerID", iLayerID);
                pLayerID.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pNorth = cmd.Parameters.AddWithValue("iNorth", iNorth);
                pNorth.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pEast = cmd.Parameters.AddWithValue("iEast", iEast);
                pEast.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pSouth = cmd.Parameters.AddWithValue("iSouth", iSouth);
                pSouth.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pWest = cmd.Parameters.AddWithValue("iWest", iWest);
                pWest.Direction = System.Data.ParameterDirection.Input;
                // The connection is opened only after the command is fully built, so an error
                // while adding parameters never opens it.
                con.Open();
                // The reader moves forward only. Each row is handed to the mapper while it is the
                // current row, and the reader is disposed before the connection's using block
                // ends.
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        eRegionList.Add(SQLRegionDTODataContract.DataContract(rdr));
                    }
                }
            }//end using (SqlConnection con = Connect())

            // The list holds the rows in the order the procedure returned them; nothing here sorts
            // them.
            return eRegionList;
        }//end public List<SQLRegionDTO> xgetRegionsInView(double iZoomlevel, int iLayerID,  double iNorth, double iEast, double iSouth, double iWest)
        #endregion //end ChooseGeographyMap

        /// <summary>
        /// Finds the ids of the regions in one layer's region table that the procedure matches
        /// against a drawn shape. The shape is turned into a SQL Server geometry on the client and
        /// sent as a typed parameter together with the table name.
        /// </summary>
        public List<int> GetShapeRegionIDs(int iLayerID, MapMultiShapeDTO mapShape)
        {

            // Converts the map shape DTO into a SqlGeometry before any database work. A shape the
            // builder cannot handle fails here, before a connection is created.
            SqlGeometry sqlGeo = TOOLS_SQLGeometry.BuildShape(mapShape);

            // The layer id decides which region table the procedure searches. The table name
            // travels as an ordinary string parameter for the procedure to use.
            string targetRegionTable = DAL_Global.GetRegionTableNameFromLayerID(iLayerID);
            List<Int32> rIntList = new List<Int32>();
            string EXEC = "fennelin_GetShapeRegionIDs";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter geom = cmd.Parameters.AddWithValue("sqlGeom", sqlGeo);
                geom.Direction = System.Data.ParameterDirection.Input;
                // Setting SqlDbType to Udt and naming the type GEOMETRY makes SqlClient send the
                // value as SQL Server's geometry type. Without UdtTypeName the UDT parameter
                // cannot be sent.
                geom.SqlDbType = SqlDbType.Udt;
                geom.UdtTypeName = "GEOMETRY";
                SqlParameter tableName = cmd.Parameters.AddWithValue("tableName", targetRegionTable);
                tableName.Direction = System.Data.ParameterDirection.Input;
                
                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        // The direct cast needs the regionID column to hold a non-null int. A
                        // DBNull or any other type throws InvalidCastException and ends the whole
                        // call.
                        rIntList.Add((int)(rdr["regionID"]));
                    }
                }
            }//end using (SqlConnection con = Connect())

            // Duplicate ids are kept if the procedure returns them; the list is not deduplicated
            // here.
            return rIntList;
        }// end GetShapeRegionIDs(

        /// <summary>
        /// Takes the same six inputs as xgetRegionsInView but calls the shapes procedure. The rows
        /// go through the same SQLRegionDTO mapper, so this procedure's columns must match what
        /// that mapper reads.
        /// </summary>
        public List<SQLRegionDTO> GetRegionsShapesInView(double iZoomlevel, int iLayerID, double iNorth, double iEast, double iSouth, double iWest)
        {
            List<SQLRegionDTO> eRegionList = new List<SQLRegionDTO>();
            string EXEC = "usp_tl10GetRegionsShapesInView10";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter pZoomlevel = cmd.Parameters.AddWithValue("iZoomlevel", iZoomlevel);
                pZoomlevel.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pLayerID = cmd.Parameters.AddWithValue("iLayerID", iLayerID);
                pLayerID.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pNorth = cmd.Parameters.AddWithValue("iNorth", iNorth);
                pNorth.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pEast = cmd.Parameters.AddWithValue("iEast", iEast);
                pEast.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pSouth = cmd.Parameters.AddWithValue("iSouth", iSouth);
                pSouth.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pWest = cmd.Parameters.AddWithValue("iWest", iWest);
                pWest.Direction = System.Data.ParameterDirection.Input;
                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        eRegionList.Add(SQLRegionDTODataContract.DataContract(rdr));
                    }
                }
            }//end using (SqlConnection con = Connect())

            return eRegionList;
        }// end GetRegionsShapesInView

        /// <summary>
        /// Asks the summary procedure for one district's data. The region, source-layer and
        /// dictionary ids come as ready-made strings that are passed through unchanged, so the
        /// caller must already have them in the format the procedure parses.
        /// </summary>
        public List<RegionDataDTO> GetDistrictDataSummary(int iDistrictID, string iRegionIDList, string iSourceLayerIDList, string iDictionaryIDList)
        {
            List<RegionDataDTO> rdList = new List<RegionDataDTO>();
            string EXEC = "usp_tl10GetDistrictDataSummary10";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;
                // CommandTimeout is in seconds, so 60000 lets the command run for 1000 minutes
                // (about 16.7 hours) before the client stops it. Opening the connection is
                // governed separately by the connection string.
                cmd.CommandTimeout = 60000;
                SqlParameter pDistrictID = cmd.Parameters.AddWithValue("iDistrictID", iDistrictID);
                pDistrictID.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pRegionIDList = cmd.Parameters.AddWithValue("iRegionIDList", iRegionIDList);
                pRegionIDList.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pSourceLayerIDList = cmd.Parameters.AddWithValue("iSourceLayerIDList", iSourceLayerIDList);
                pSourceLayerIDList.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pDictionaryIDList = cmd.Parameters.AddWithValue("iDictionaryIDList", iDictionaryIDList);
                pDictionaryIDList.Direction = System.Data.ParameterDirection.Input;
                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        // Each row becomes a RegionDataDTO. GetACSDistrictDataSummary reads the
                        // same procedure's rows into a different DTO.
                        rdList.Add(RegionDataDTODataContract.DataContract(rdr));
                    }
                }
            }//end using (SqlConnection con = Connect())

            return rdList;
        }//end public List<RegionDataDTO> GetDistrictDataSummary(int iDistrictID, string iRegionIDList, string iSourceLayerIDList, string iDictionaryIDList)

        /// <summary>
        /// Takes no filter and returns every row the procedure yields, so its cost grows with the
        /// whole geometry table. GetCensusGeometryInfo calls this only to count the rows.
        /// </summary>
        public List<CensusGeometryDTO> GetCensusGeometry()
        {
            List<CensusGeometryDTO> eCensusGeometryList = new List<CensusGeometryDTO>();
            string EXEC = "usp_tl10GetCensusGeometry10";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 60000;

                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        eCensusGeometryList.Add(CensusGeometryDTODataContract.DataContract(rdr));
                    }
                }
            }//end using (SqlConnection con = Connect())

            return eCensusGeometryList;
        }//end public List<CensusGeometryDTO> GetCensusGeometry()
        #region internal methods
        /// <summary>
        /// The single source of connections for every method here. It is internal static, so other
        /// classes in the assembly can also use it.
        /// </summary>
        internal static SqlConnection Connect()
        {
            // Reads the connection strings from the application's configuration file on each call,
            // so a changed file is picked up on the next call once the configuration system
            // reloads it.
            ConnectionStringSettingsCollection settings = ConfigurationManager.ConnectionStrings;
            // The collection indexer returns null when no entry has this exact name. The ToString
            // call on the next line then throws NullReferenceException, so a missing entry fails
            // every data call.
            ConnectionStringSettings settingsForAConnection = settings["PelvoZa.MapServer.Properties.Settings.Reap"];
            // ConnectionStringSettings.ToString returns its ConnectionString value, which is what
            // SqlConnection expects.
            string strSettings = settingsForAConnection.ToString();
            SqlConnection sqlConn = new SqlConnection(strSettings);
            // Returned unopened. Each caller opens it after building its command and disposes it
            // through a using statement.
            return sqlConn;
        }
        #endregion //end internal methods

        /// <summary>
        /// Calls the same procedure with the same four inputs as GetDistrictDataSummary, but maps
        /// each row to ACSDistrictSummaryDataDTO. It sets no CommandTimeout, so the ADO.NET default
        /// of 30 seconds applies instead of 60000.
        /// </summary>
        public List<ACSDistrictSummaryDataDTO> GetACSDistrictDataSummary(int iDistrictID, string iRegionIDList, string iSourceLayerIDList, string iDictionaryIDList)
        {
            List<ACSDistrictSummaryDataDTO> acsSummaryList = new List<ACSDistrictSummaryDataDTO>();
            string EXEC = "usp_tl10GetDistrictDataSummary10";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter pDistrictID = cmd.Parameters.AddWithValue("iDistrictID", iDistrictID);
                pDistrictID.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pRegionIDList = cmd.Parameters.AddWithValue("iRegionIDList", iRegionIDList);
                pRegionIDList.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pSourceLayerIDList = cmd.Parameters.AddWithValue("iSourceLayerIDList", iSourceLayerIDList);
                pSourceLayerIDList.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pDictionaryIDList = cmd.Parameters.AddWithValue("iDictionaryIDList", iDictionaryIDList);
                pDictionaryIDList.Direction = System.Data.ParameterDirection.Input;
                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        // The ACS mapper reads the same result set as RegionDataDTODataContract,
                        // so both mappers depend on that procedure's column names.
                        acsSummaryList.Add(ACSDistrictSummaryDTODataContract.DataContract(rdr));
                    }
                }
            }//end using (SqlConnection con = Connect())

            return acsSummaryList;
        }

        #region GetRegionUpdates 09-14-2011
        /// <summary>
        /// Sends one region's id, centre point, map object text and bounding box to the update
        /// procedure together with its layer id. It then reads back whatever rows the procedure
        /// returns as SQLRegionDTOs, so the write and the read happen in one round trip.
        /// </summary>
        public List<SQLRegionDTO> UpdateLayerRegion(
            int iLayerID,
            int iRegionID, 
            double iCenterLngX, 
            double iCenterLatY,
            string iMapObject,
            double iNorth, 
            double iEast, 
            double iSouth, 
            double iWest)
        {
            List<SQLRegionDTO> eRegionList = new List<SQLRegionDTO>();
            string EXEC = "usp_UpdateRegion";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter pLayerID = cmd.Parameters.AddWithValue("iLayerID", iLayerID);
                pLayerID.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pRegionID = cmd.Parameters.AddWithValue("iRegionID", iRegionID);
                pRegionID.Direction = System.Data.ParameterDirection.Input;
                // The centre comes as longitude (X) first, then latitude (Y), matching the
                // parameter names.
                SqlParameter pCenterLngX = cmd.Parameters.AddWithValue("iCenterLngX", iCenterLngX);
                pCenterLngX.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pCenterLatY = cmd.Parameters.AddWithValue("iCenterLatY", iCenterLatY);
                pCenterLatY.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pMapObject = cmd.Parameters.AddWithValue("iMapObject", iMapObject);
                pMapObject.Direction = System.Data.ParameterDirection.Input;
                // The compass names are mapped onto the procedure's axis names: north is the
                // maximum latitude, east the maximum longitude, south the minimum latitude and
                // west the minimum longitude. Swapping a pair would pass an inverted box.
                SqlParameter pNorth = cmd.Parameters.AddWithValue("iLatYmax", iNorth);
                pNorth.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pEast = cmd.Parameters.AddWithValue("iLngXmax", iEast);
                pEast.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pSouth = cmd.Parameters.AddWithValue("iLatYmin", iSouth);
                pSouth.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pWest = cmd.Parameters.AddWithValue("iLngXmin", iWest);
                pWest.Direction = System.Data.ParameterDirection.Input;
                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        // If the procedure returns no rows, the caller gets an empty list even
                        // though the update was sent.
                        eRegionList.Add(SQLRegionDTODataContract.DataContract(rdr));
                    }
                }
            }//end using (SqlConnection con = Connect())

            return eRegionList;
        }//end UpdateLayerRegion
        #endregion //end GetRegionUpdates

        
        #region GetCensusGeometryInfo 01-04-2012
        public int GetCensusGeometryInfo()
        {
            // Loads every census geometry row into memory and returns only the count. For example,
            // 3,000 rows means 3,000 DTOs are built and then discarded, with GetCensusGeometry's
            // 60000-second timeout.
            int totalMapObjs = GetCensusGeometry().Count;
            return totalMapObjs;
        }//end GetCensusGeometryInfo 
        #endregion //end GetCensusGeometryInfo

        /// <summary>
        /// Gets the data values for one region in one layer. Each row becomes a
        /// RegionDataNameAndValueDTO, so one region usually gives a list of name/value pairs rather
        /// than a single object.
        /// </summary>
        public List<RegionDataNameAndValueDTO> GetRegionData(int iLayerID, int iRegionID)
        {
            List<RegionDataNameAndValueDTO> eRegionData = new List<RegionDataNameAndValueDTO>();
            string EXEC = "usp_tl10GetRegionData10";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter pLayerID = cmd.Parameters.AddWithValue("iLayerID", iLayerID);
                pLayerID.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pRegionID = cmd.Parameters.AddWithValue("iRegionID", iRegionID);
                pRegionID.Direction = System.Data.ParameterDirection.Input;
                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        // Row order is whatever the procedure returns; callers that display the
                        // pairs should not assume any sorting done here.
                        eRegionData.Add(RegionDataNameAndValueDTODataContract.DataContract(rdr));
                    }
                }
            }//end using (SqlConnection con = Connect())
            return eRegionData;
        }//end public List<RegionDataNameAndValueDTO> GetRegionData(int iLayerID, int iRegionID)

        //Added 03-27-2012
        public List<LayerFieldDataDTO> GetLayerFieldData(int iLayerID)
        {
            // Gets the field descriptions for one layer by layer id, one LayerFieldDataDTO per row
            // the procedure returns.
            List<LayerFieldDataDTO> eLayerFieldDataList = new List<LayerFieldDataDTO>();
            string EXEC = "usp_tl10GetLayerFieldData10";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter pLayerID = cmd.Parameters.AddWithValue("iLayerID", iLayerID);
                pLayerID.Direction = System.Data.ParameterDirection.Input;
                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        eLayerFieldDataList.Add(LayerFieldDataDTODataContract.DataContract(rdr));
                    }
                }
            }//end using (SqlConnection con = Connect())

            return eLayerFieldDataList;
        }
        //end Added 03-27-2012

        // Added 04-03-2012
        public List<string> GetACSDictionaryIDs(string iTableIDList)
        {
            // Turns a table id list string into dictionary ids, one per result row. The input
            // string is passed unchanged, so its format is set by the procedure.
            List<string> dictList = new List<string>();
            string EXEC = "usp_tl10GetACSDictionaryIDs10";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter pTableIDList = cmd.Parameters.AddWithValue("iTableIDList", iTableIDList);
                pTableIDList.Direction = System.Data.ParameterDirection.Input;
                
                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        // Reads only the first column by position, whatever its name. The column
                        // must be a non-null string, or GetString throws and the whole list is
                        // lost.
                        dictList.Add(rdr.GetString(0));
                    }
                }
            }//end using (SqlConnection con = Connect())

            return dictList;

        }//end GetACSDictionaryIDs

        public List<DataDictionaryPartDTO> GetDataDictionaryParts()
        {
           // Takes no parameters and returns all data-dictionary parts the procedure yields.
           List<DataDictionaryPartDTO> ddpDTOList = new List<DataDictionaryPartDTO>();
           string EXEC = "usp_tl10GetDataDictionaryParts10";
           using (SqlConnection con = Connect())
           {
               SqlCommand cmd = new SqlCommand(EXEC, con);
               cmd.CommandType = CommandType.StoredProcedure;
               con.Open();
               using (SqlDataReader rdr = cmd.ExecuteReader())
               {
                   while (rdr.Read())
                   {
                       ddpDTOList.Add(DataDictionaryPartDTODataContract.DataContract(rdr));
                   }
               }
           }//end using (SqlConnection con = Connect())

           return ddpDTOList;
        }//end GetDataDictionaryParts


        //Added 03-26-2012
        public List<SqlGeography> GetDistrictGeographyShape(string iUogIDList)
        {
            // Returns one SqlGeography per row for the given id list string.
            // GetDistrictGeometryShape below is the planar counterpart, reading SqlGeometry from a
            // separate procedure with the same input.
            List<SqlGeography> eDistGeographyList = new List<SqlGeography>();
            string EXEC = "usp_tl10GetGeographiesFromUogIDList10";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter pUogIDList = cmd.Parameters.AddWithValue("uogIDList", iUogIDList);
                pUogIDList.Direction = System.Data.ParameterDirection.Input;

                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        eDistGeographyList.Add(DistrictShapeGeography_DataContract.DataContract(rdr));
                    }
                }
            }//end using (SqlConnection con = Connect())

            return eDistGeographyList;
        }//end GetDistrictGeographyShape


        //Added 04-04-2012
        public List<RegionDataDTO> GetRegionsListName(int targetLayerID, List<int> regionIDList, int dictionaryID)
        {
            List<RegionDataDTO> eCensusDataList = new List<RegionDataDTO>();

            // Joins the ids with commas and no spaces: [12, 34, 56] becomes "12,34,56", and an
            // empty list becomes "". A null list makes string.Join throw ArgumentNullException
            // before any connection is made.
            string regionIDListStr = string.Join(",", regionIDList);
      
            // The dictionaryID picks which data value comes back with each region's name; the rows
            // map to the same RegionDataDTO used by the data summaries.
            string EXEC = "usp_tl10GetRegionsName10";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;

                SqlParameter pTargetLayerID = cmd.Parameters.AddWithValue("targetLayerID", targetLayerID);
                pTargetLayerID.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pRegionIDList = cmd.Parameters.AddWithValue("regionIDList", regionIDListStr);
                pRegionIDList.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pDictionaryID = cmd.Parameters.AddWithValue("dictionaryID", dictionaryID);
                pDictionaryID.Direction = System.Data.ParameterDirection.Input;
                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        eCensusDataList.Add(RegionDataDTODataContract.DataContract(rdr));
                    }
                }
            }//end using (SqlConnection con = Connect())

            return eCensusDataList;
        }//end GetRegionsListName

        /// <summary>
        /// Builds the region list string the same way as GetRegionsListName. It then calls the same
        /// procedure name as xgetRegionsInView, but with list and layer parameters instead of a
        /// zoom and viewport, so the procedure must accept this parameter set.
        /// </summary>
        public List<RegionDataDTO> GetRegionListData(
            int iTargetLayerID, 
            List<int> regionIDList, 
            string iSourceLayerIDList,
            string iDictionaryIDList)
        {
            List<RegionDataDTO> eCensusDataList = new List<RegionDataDTO>();
            string regionIDListStr = string.Join(",", regionIDList);
            string EXEC = "usp_tl10GetRegionsDataInView10";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;

                SqlParameter pTargetID = cmd.Parameters.AddWithValue("iTargetLayerID", iTargetLayerID);
                pTargetID.Direction = System.Data.ParameterDirection.Input;
                // regionIDListStr is the comma-joined form, for example "7,8,9". The source-layer
                // and dictionary lists are already strings and are passed through unchanged.
                SqlParameter pRegionIDList = cmd.Parameters.AddWithValue("iRegionIDList", regionIDListStr);
                pRegionIDList.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pSourceLayerIDList = cmd.Parameters.AddWithValue("iSourceLayerIDList", iSourceLayerIDList);
                pSourceLayerIDList.Direction = System.Data.ParameterDirection.Input;
                SqlParameter pDictionaryIDList = cmd.Parameters.AddWithValue("iDictionaryIDList", iDictionaryIDList);
                pDictionaryIDList.Direction = System.Data.ParameterDirection.Input;
                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        eCensusDataList.Add(RegionDataDTODataContract.DataContract(rdr));
                    }
                }
            }//end using (SqlConnection con = Connect())

            return eCensusDataList;
        }//end GetRegionListData

        /// <summary>
        /// Writes each item's mapGeog into mapObjectReduced of the row with the same regionID, one
        /// UPDATE per item over a single open connection. There is no transaction, so if an item
        /// fails, the updates before it stay written and the rest are skipped by the exception.
        /// </summary>
        public void UpdateDistrictGeographyShapesByLayer(List<RegionShapeForReductionDTO> geogList)
        {
            using (SqlConnection conn = Connect())
            {
                // One command object is reused for every item. The connection is opened once
                // before the loop instead of once per row.
                SqlCommand updCommand = new SqlCommand("", conn);
                conn.Open();
                foreach (RegionShapeForReductionDTO geog in geogList)
                {
                    updCommand.CommandText =
                        "UPDATE tl10All10Geo SET mapObjectReduced=@mapGeog WHERE regionID=@regionID";
                    // Clearing is required because AddWithValue appends. Without it, the second
                    // pass would add a second @mapGeog and SQL Server would reject the duplicate
                    // parameter name.
                    updCommand.Parameters.Clear();
                    // Concatenating with string.Empty turns mapGeog into its string form, and a
                    // null becomes "" rather than DBNull. A missing shape is therefore stored as
                    // an empty string.
                    updCommand.Parameters.AddWithValue("@mapGeog", string.Empty + geog.mapGeog);
                    updCommand.Parameters.AddWithValue("@regionID", geog.regionID);
                    // The affected-row count is ignored, so a regionID that matches no row passes
                    // silently. An empty list runs no statements but still opens the connection.
                    updCommand.ExecuteNonQuery();
                }

            }//end using (SqlConnection con = Connect())
        }//end UpdateDistrictGeographyShapesByLayer


        //Added 04-11-2012
        public List<ACSDistrictSummaryReportDefinitionDTO> GetACSReportDefinition()
        {
            // Takes no parameters and returns every ACS report definition row the procedure
            // yields.
            List<ACSDistrictSummaryReportDefinitionDTO> rDefList = new List<ACSDistrictSummaryReportDefinitionDTO>();
            string EXEC = "usp_tl10GetACSReportDefinition10";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;

                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        rDefList.Add(ACSDistrictSummaryReportDefinitionDTODataContract.DataContract(rdr));
                    }
                }
            }//end using (SqlConnection con = Connect())

            return rDefList;
        }// end GetACSReportDefinition

        /// <summary>
        /// Only the layer's id is sent. A null iLayer throws NullReferenceException on the
        /// parameter line, after the connection object is created but before it is opened.
        /// </summary>
        public List<SQLRegionDTO> GetRegions(LayerDTO iLayer)
        {
            List<SQLRegionDTO> eRegionList = new List<SQLRegionDTO>();
            string EXEC = "usp_moGetRegions";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;

                SqlParameter pLayerID = cmd.Parameters.AddWithValue("iLayerID", iLayer.layerid);
                pLayerID.Direction = System.Data.ParameterDirection.Input;

                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        eRegionList.Add(SQLRegionDTODataContract.DataContract(rdr));
                    }
                }
            }//end using (SqlConnection con = Connect())

            return eRegionList;
        }// end GetRegions

        /// <summary>
        /// Unlike GetShapeRegionIDs, the shape is sent as well-known text in a plain string, and
        /// the procedure parses it. The parameter is inferred as nvarchar, so a malformed text
        /// fails in the database, not here.
        /// </summary>
        public List<int> GetShapeUogIDs(string iWkt, int iLayerID)
        {
            List<int> uogIDList = new List<int>();
            string EXEC = "usp_tl10GetShapeUogIDs10";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;

                SqlParameter wktParm = cmd.Parameters.AddWithValue("wkt", iWkt);
                wktParm.Direction = System.Data.ParameterDirection.Input;
                SqlParameter layerIDParm = cmd.Parameters.AddWithValue("layerID", iLayerID);
                layerIDParm.Direction = System.Data.ParameterDirection.Input;

                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        // The uogid column must be a non-null int, or the cast throws
                        // InvalidCastException.
                        uogIDList.Add((int)rdr["uogid"]);
                    }//end while (rdr.Read())
                }//end  using (SqlDataReader rdr = cmd.ExecuteReader())

            }//end using (SqlConnection con = Connect())
            return uogIDList;
        }//end GetShapeUogIDs

        //Added 04-16-2012
        public List<RegionShapeForReductionDTO> GetDistrictGeographyShapesByLayer(int ilayerID)
        {

            // Returns the shapes of one layer as RegionShapeForReductionDTO. This is the same type
            // UpdateDistrictGeographyShapesByLayer takes, writing each item's mapGeog back by
            // regionID.
            List<RegionShapeForReductionDTO> eDistGeographyList = new List<RegionShapeForReductionDTO>();
            string EXEC = "usp_tl10GetDistrictGeographyShapesByLayer10";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter pLayerID = cmd.Parameters.AddWithValue("ilayerID", ilayerID);
                pLayerID.Direction = System.Data.ParameterDirection.Input;

                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        eDistGeographyList.Add(RegionShapeForReductionDTODataContract.DataContract(rdr));
                    }
                }
            }//end using (SqlConnection con = Connect())

            return eDistGeographyList;
        }//end GetDistrictGeographyShapesByLayer

        public List<DataDictionaryDTO> GetLayerDataDictionary(int layerID)
        {
            List<DataDictionaryDTO> layerDDList = new List<DataDictionaryDTO>();

            using SqlConnection conn = Connect();

            // The table name is built in SQL text as the layer's prefix followed by "Dictionary".
            // For example, prefix tl10county10 reads tl10county10Dictionary, so the table must
            // exist under that exact name. The connection from the using declaration stays open
            // until the method returns.
            SqlCommand command = new SqlCommand("	SELECT *  FROM " + DAL_Global.GetPrefixFromLayerID(layerID) + "Dictionary  ",conn);
            conn.Open();


            using (SqlDataReader rdr = command.ExecuteReader())
            {
                while (rdr.Read())
                {
                    // SELECT * returns columns in table order, so the dictionary mapper must read
                    // by column name or rely on that table layout.
                    layerDDList.Add(DataDictionaryDTODataContract.DataContract(rdr));                    
                }
            }

            return layerDDList;
        }

        public List<SQLRegionDTO> GetRegionListShapes(double zoomLevel, int iLayerID, List<int> regionIDList)
        {
            // Single throws InvalidOperationException when no entry or more than one entry in
            // DAL_Global.TableLayers has this layer id, so an unknown id fails before any database
            // work.
            string tbPrefix = (from tbl in DAL_Global.TableLayers where tbl.layerid == iLayerID select tbl.prefix).Single();
            string targetRegionTable = tbPrefix + "Regions";
            //start extra for Counties
            if (zoomLevel < 10 && targetRegionTable == "tl10county10Regions")
            {
                // For the county layer below zoom level 10, the simplified table is used instead
                // of the full one. For example, zoom 9 reads tl10county10RegionsSmp and zoom 10
                // reads tl10county10Regions. Other layers ignore the zoom entirely.
                targetRegionTable = "tl10county10RegionsSmp";
            }
            //end extra for Counties
            List<SQLRegionDTO> eRegionList = new List<SQLRegionDTO>();
            string EXEC = "fennelin_GetRegionListShapes";
            using (SqlConnection con = Connect())
            {
                // Formats the ids as in GetRegionsListName, for example [3, 4] becomes "3,4". The
                // table name and this list are the procedure's only inputs.
                string regionIDListStr = string.Join(",", regionIDList);
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter tableName = cmd.Parameters.AddWithValue("tableName", targetRegionTable);
                tableName.Direction = System.Data.ParameterDirection.Input;
         
                SqlParameter pRegionIDList = cmd.Parameters.AddWithValue("regionIDList", regionIDListStr);
                pRegionIDList.Direction = System.Data.ParameterDirection.Input;
                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        eRegionList.Add(SQLRegionDTODataContract.DataContract(rdr));
                    }
                }
            }//end using (SqlConnection con = Connect())

            // Select and ToList build a new list over the same DTO objects, so the caller's list
            // and this one share elements but not the list itself.
            return eRegionList.Select(q => q).ToList();
        }//end GetRegionListShapes

        //Added 05-24-2012
        public List<SqlGeometry> GetDistrictGeometryShape(string iUogIDList)
        {
            // Same input and shape as GetDistrictGeographyShape, but reads planar SqlGeometry
            // values from the geometries procedure.
            List<SqlGeometry> eGeometryList = new List<SqlGeometry>();
            string EXEC = "usp_tl10GetGeometriesFromUogIDList10";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter pUogIDList = cmd.Parameters.AddWithValue("uogIDList", iUogIDList);
                pUogIDList.Direction = System.Data.ParameterDirection.Input;

                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        eGeometryList.Add(DistrictShapeGeometry_DataContract.DataContract(rdr));
                    }
                }
            }//end using (SqlConnection con = Connect())

            return eGeometryList;
        }//end GetDistrictGeometryShape

        public List<DistrictPlanTypeDTO> GetDistrictPlanTypes()
        {
            // Takes no parameters and returns every plan type the procedure yields.
            List<DistrictPlanTypeDTO> districtPlanTypes = new List<DistrictPlanTypeDTO>();
             string EXEC = "usp_tl10GetDistrictPlanTypes10";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;
                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        districtPlanTypes.Add(DistrictPlanTypeDTODataContract.DataContract(rdr));
                    }
                }
            }//end using (SqlConnection con = Connect())
            return districtPlanTypes;
        }
        /// <summary>
        /// Runs func, and when it throws a SqlException with Number -2 (the client timeout), runs
        /// it again at once with no delay. Any other exception, including other SQL errors, passes
        /// straight out. func must be safe to call more than once, because a timed-out attempt may
        /// already have done work on the server.
        /// </summary>
        protected R RetryConnectionFailures<R>(Func<R> func)
        {
            int counter = 0;
            while (true)
            {
                try
                {
                    // A successful call returns at once, so on a first-time success func runs only
                    // once.
                    return func();
                }
                catch (SqlException e)
                {
                    // -2 Timeout expired.
                    if (e.Number != -2)
                    {
                        // throw without an argument keeps the original stack trace for the caller.
                        throw;
                    }
                    // The post-increment compares before adding. Timeouts 1, 2 and 3 see 0, 1 and
                    // 2 and retry; timeout 4 sees 3, equal to maxRetryAttempts, and rethrows. That
                    // is 4 calls of func in all.
                    if (counter++ == maxRetryAttempts)
                    {
                        throw;
                    }
                }
            }//end while(true)

        }//end RetryConnectionFailures
        public List<LayerDTO> GetLayers()
        {
            List<LayerDTO> eLayerList = new List<LayerDTO>();
            string EXEC = "usp_tl10GetLayers10";

            using SqlConnection conn = Connect();

            // The connection from the using declaration above stays open until the method returns,
            // including while the fixed layers are built. It is disposed on every exit path.
            SqlCommand cmd = new SqlCommand(EXEC, conn );
            cmd.CommandType = CommandType.StoredProcedure;
            conn.Open();


            //load the normal set of layers
            using (SqlDataReader rdr = cmd.ExecuteReader())
            {
                while (rdr.Read())
                {
                    eLayerList.Add(LayerDTODataContract.DataContract(rdr));
                }
            }
            //set each layer to be a display layer
            foreach (LayerDTO eLayer in eLayerList)
            {
                // This loop runs before the three fixed layers are added, so only database layers
                // become display layers. The added ones keep isDisplayLayer false.
                eLayer.isDisplayLayer = true;
            }
            //highways --added for a map slide show
            LayerDTO tbHWY = new LayerDTO()
            {
                layerid = 25,
                prefix = "tl10hwy10",
                layername = "highways",
                layerabbr = "HWY",
                defaultstrokecolor = "BROWN",
                defaultfillcolor = "TRANSPARENT",
                isBuildLayer = false,
                isDisplayLayer = false
            };
            //add highways to the end of the list
            eLayerList.Add(tbHWY);
            //expressways --added for a map slide show
            LayerDTO tbxWY = new LayerDTO()
            {
                layerid = 26,
                prefix = "tl10Expressways10",
                layername = "expressways",
                layerabbr = "EXPWY",
                defaultstrokecolor = "TOMATO",
                defaultfillcolor = "TRANSPARENT",
                isBuildLayer = false,
                isDisplayLayer = false
            };
            //add expressways to the end of the list
            eLayerList.Add(tbxWY);
            //shorelines --added for a map slide show
            LayerDTO tbShwy = new LayerDTO()
            {
                layerid = 27,
                prefix = "tl10shoreline10",
                layername = "shorelines",
                layerabbr = "SHRLN",
                defaultstrokecolor = "DARKBLUE",
                defaultfillcolor = "TRANSPARENT",
                isBuildLayer = false,
                isDisplayLayer = false
            };
            //add shorelines to the end of the list
            eLayerList.Add(tbShwy);
            // The result is the database layers followed by three fixed entries with ids 25, 26
            // and 27, none of them build or display layers. For example, 10 database rows give 13
            // layers. If the database also holds one of those ids, it appears twice.
            return eLayerList;
        }//end public List<LayerDTO> GetLayers()


        //Added 08-07-2012
        public List<DataDictionaryDenominatorDTO> GetDataDictionaryDenominators(string iDataPartIDList)
        {
            // Returns the denominator rows for the given data part id list string. The string is
            // passed unchanged to the procedure.
            List<DataDictionaryDenominatorDTO> denominatorDTOList = new List<DataDictionaryDenominatorDTO>();
            string EXEC = "usp_tl10GetDataDictionaryDenominators10";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter pDataPartIDList = cmd.Parameters.AddWithValue("iDataPartIDList", iDataPartIDList);
                pDataPartIDList.Direction = System.Data.ParameterDirection.Input;
                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        denominatorDTOList.Add(DataDictionaryDenominatorDTODataContract.DataContract(rdr));
                    }
                }
            }//end using (SqlConnection con = Connect())

            return denominatorDTOList;
        }//end GetDataDictionaryDenominators

        //Added 8-30-2012 for mashup display
        public List<ShapeDTO> GetCountyShapes()
        {
            // Takes no filter and returns every county shape the procedure yields. Like
            // GetCensusGeometry, it sets a 60000-second command timeout to allow a large result.
            List<ShapeDTO> eShapeList = new List<ShapeDTO>();
            string EXEC = "usp_tl10GetCountyShapes10";
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(EXEC, con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 60000;

                con.Open();
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        // Each row is mapped to a ShapeDTO; an empty result gives an empty list.
                        eShapeList.Add(ShapeDTODataContract.DataContract(rdr));
                    }
                }
            }//end using (SqlConnection con = Connect())

            return eShapeList;
        }//end public List<ShapeDTO> GetCountyShapes()

    }//end class DAL_CensusData

}//end namespace PelvoZa.DataAccess
