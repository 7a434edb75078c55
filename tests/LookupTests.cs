/*
 * Checks DAL_CensusData layer and dictionary queries, and the DAL_Global lookups, against the
 * sample database that StandIn starts. OpenConnections counts established connections to
 * StandIn.Port; counting before and after a call shows the call leaves no connection open.
 * DAL_Global keeps its lookup tables in static state shared by every test, so the test that
 * replaces TableLayers restores it in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using PelvoZa.libSvDTO;
using Xunit;

namespace PelvoZa.DataAccess.Tests
{
    public class LookupTests
    {
        /// <summary>
        /// Counts this process's connections to the stand-in that are still open.
        /// </summary>
        private static int OpenConnections()
        {
            // GetActiveTcpConnections lists the whole machine's connections; the filter on remote
            // port and Established state is what narrows the count.
            return IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections()
                .Count(c => c.RemoteEndPoint.Port == StandIn.Port && c.State == TcpState.Established);
        }

        [Fact]
        public void GetLayersMarksDatabaseLayersForDisplayAndAppendsTheOverlays()
        {
            DAL_CensusData dal = StandIn.Dal();
            // The baseline is taken after Dal(), so server start-up does not count toward the
            // comparison.
            int open = OpenConnections();
            List<LayerDTO> layers = dal.GetLayers();

            Assert.Equal(open, OpenConnections());
            // Layers 1 and 2 come from the database and are for display; 25 to 27 are appended
            // after them and are not.
            Assert.Equal(new[] { 1, 2, 25, 26, 27 }, layers.Select(l => l.layerid));
            Assert.Equal(new[] { true, true, false, false, false }, layers.Select(l => l.isDisplayLayer));
            Assert.Equal(new[] { "highways", "expressways", "shorelines" }, layers.Skip(2).Select(l => l.layername));
            // Layer 2 is expected to have no display dictionary, shown as -1.
            Assert.Equal(-1, layers[1].displayDictionaryID);
        }

        [Fact]
        public void GetDistrictPlanTypes()
        {
            DistrictPlanTypeDTO planType = StandIn.Dal().GetDistrictPlanTypes().First();

            Assert.Equal("CD", planType.districtPlanTypeID);
            Assert.Equal(36, planType.districtCount);
        }

        [Fact]
        public void GetLayerDataDictionaryReadsTheLayersOwnTable()
        {
            DAL_CensusData dal = StandIn.Dal();
            int open = OpenConnections();
            // The layer's dictionary is read in table order, and its third field is not for
            // display.
            List<DataDictionaryDTO> dictionary = dal.GetLayerDataDictionary(1);

            Assert.Equal(open, OpenConnections());
            Assert.Equal(new[] { "NAME", "POP100", "VAP" }, dictionary.Select(d => d.fieldName));
            Assert.False(dictionary[2].isDisplay);
            // Overlay layer 25 has a dictionary of its own with a single entry.
            Assert.Equal("Highway name", StandIn.Dal().GetLayerDataDictionary(25).Single().detailDesc);
        }

        [Fact]
        public void LookupsAnswerFromTheLoadedTables()
        {
            StandIn.Dal();
            // Loading is run again after StandIn has already loaded the tables, so loading has to
            // work more than once.
            DAL_Global.InitializeLocalStorageOfDatabaseLookupTables();

            Assert.Equal("tl10county10", DAL_Global.GetPrefixFromLayerID(1));
            Assert.Equal("tl10Expressways10", DAL_Global.GetPrefixFromLayerID(26));
            Assert.Equal("tl10tract10Regions", DAL_Global.GetRegionTableNameFromLayerID(2));
            Assert.Equal(1, DAL_Global.GetDisplayDictionaryIDFromLayerID(1));
            Assert.True(DAL_Global.IsConfigLayer(1));
            Assert.False(DAL_Global.IsConfigLayer(2));
            Assert.Equal("POP100", DAL_Global.GetDictionaryFieldName(1, 2));
            // An unknown dictionary ID in a known layer gives this text instead of an exception;
            // an unknown layer throws instead.
            Assert.Equal("FieldNameNotFound", DAL_Global.GetDictionaryFieldName(1, 99));
        }

        [Fact]
        public void UnknownLayersFail()
        {
            StandIn.Dal();

            // Assert.Throws checks exact types, so these lines fix which exception each lookup
            // raises for an unknown layer.
            Assert.Throws<Exception>(() => DAL_Global.GetPrefixFromLayerID(99));
            Assert.Throws<InvalidOperationException>(() => DAL_Global.GetDisplayDictionaryIDFromLayerID(99));
            Assert.Throws<InvalidOperationException>(() => DAL_Global.IsConfigLayer(99));
            Assert.Throws<KeyNotFoundException>(() => DAL_Global.GetDictionaryFieldName(99, 1));
        }

        [Fact]
        public void FixedLayersMissingFromTheTableFallBackToTheirPrefixes()
        {
            List<LayerDTO> loaded = StandIn.Dal().GetLayers();
            // Only layers 1 and 2 are kept, so 25 and 27 are absent from the table and must come
            // from the fallback prefixes.
            DAL_Global.TableLayers = loaded.Take(2).ToList();
            try
            {
                Assert.Equal("tl10stateroads10", DAL_Global.GetPrefixFromLayerID(25));
                Assert.Equal("tl10shoreline10", DAL_Global.GetPrefixFromLayerID(27));
            }
            finally
            {
                // Restored in finally, so later tests see every layer even if an assertion fails.
                DAL_Global.TableLayers = loaded;
            }
        }
    }
}
