/*
 * Checks that the model-to-DTO converters copy each field and keep list order, and that the
 * data-reader mappers take their values from named columns of a row. The second test builds one
 * in-memory DataTable row that holds every column the four mappers read, so a single reader on
 * that row serves all of them. The shape mapper is expected to return base64 text of gzip data,
 * and the test undoes both steps to get the WKT back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using FENNELIN.RegionDataAllocations;
using FENNELIN.RegionDataValues;
using FENNELIN.Regions;
using FENNELIN.RegionToBlockUogIDs;
using PelvoZa.DataAccess.Extensions;
using PelvoZa.DataAccess.ExtensionsTS;
using Xunit;

namespace PelvoZa.DataAccess.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void ModelConvertersCopyEachModelInOrder()
        {
            // One-element lists are enough to check fields; only the block converter gets two
            // entries, so that order can be seen.
            var regions = ConvertRegionsModelToRegionDTO.convertList(new List<RegionsModel>
                { new RegionsModel { RegionID = 4, CenterLatY = 30.5, CenterLngX = -97.5 } });
            var values = ConvertRegionDataValuesModelToRegionDataDTO.convertList(new List<RegionDataValuesModel>
                { new RegionDataValuesModel { RegionID = 4, DictionaryID = 2, DataValue = "12", LayerID = 1 } });
            var allocations = ConvertRegionDataAllocationsModelToRegionDataAllocationsDTO.convertList(new List<RegionDataAllocationsModel>
                { new RegionDataAllocationsModel { TargetLayerID = 1, TargetRegionID = 4, SourceLayerID = 2, SourceRegionID = 101, AllocationRatio = 0.25, SquareFootage = 900 } });
            // The block converter is expected to give bare IDs, 7 then 3 as given, so the result
            // compares directly with an int array.
            var blocks = ConvertRegionToBlockUogIDsModelToShapeUogIDDTO.convertList(new List<RegionToBlockUogIDsModel>
                { new RegionToBlockUogIDsModel { BlockUogID = 7 }, new RegionToBlockUogIDsModel { BlockUogID = 3 } });

            // Comparing tuples checks every copied field in one assertion and shows them all when
            // it fails.
            Assert.Equal((4, 30.5, -97.5), (regions[0].regionID, regions[0].centerLatY, regions[0].centerLngX));
            // LayerID on the model is expected to come out as sourceLayerID on the DTO.
            Assert.Equal((4, 2, "12", 1), (values[0].regionID, values[0].dictionaryID, values[0].dataValue, values[0].sourceLayerID));
            // The expected square footage is written as 900.0 so that the tuple element is a
            // double.
            Assert.Equal((1, 4, 2, 101, 0.25, 900.0), (allocations[0].targetLayerID, allocations[0].targetRegionID,
                allocations[0].sourceLayerID, allocations[0].sourceRegionID, allocations[0].allocationRatio, allocations[0].squareFootage));
            Assert.Equal(new[] { 7, 3 }, blocks);
        }

        [Fact]
        public void RowMappersReadTheirColumns()
        {
            DataTable table = new DataTable();
            table.Columns.Add("id", typeof(int));
            // 5000000000 is above int.MaxValue (2147483647), so this row only passes if the sum is
            // read as a 64-bit value.
            table.Columns.Add("dataValueSum", typeof(long));
            table.Columns.Add("uogid", typeof(int));
            table.Columns.Add("retWkt", typeof(string));
            table.Columns.Add("geogsWkb", typeof(byte));
            table.Rows.Add(2, 5000000000L, 1001, "POINT (-97 30)", (byte)3);
            // A new reader sits before the first row, so Read must run once before any mapper
            // reads columns.
            IDataReader rdr = table.CreateDataReader();
            rdr.Read();

            var summary = DistrictDataSummaryDTODataContract.DataContract(rdr);
            string shape = DistrictShapeDTODataContract.DataContract(rdr).districtShape;

            Assert.Equal((2, 5000000000L), (summary.dictionaryID, summary.dataValueSum));
            // The int column 1001 is expected back as the string "1001".
            Assert.Equal("1001", DistrictGeographyDTODataContract.DataContract(rdr).uogids);
            Assert.Equal(3, GeographyListDTODataContract.DataContract(rdr).geogWkb);
            // Decoding base64 and then gunzipping reverses the mapper's encoding and should give
            // the original WKT text.
            using (GZipStream gzip = new GZipStream(new MemoryStream(Convert.FromBase64String(shape)), CompressionMode.Decompress))
            {
                Assert.Equal("POINT (-97 30)", new StreamReader(gzip).ReadToEnd());
            }
        }
    }
}
