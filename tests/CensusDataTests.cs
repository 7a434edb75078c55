/*
 * Tests the data-access layer's census, region and district methods against a database seeded with
 * a small set of regions, layers and data values. Each test calls one method on the object that
 * StandIn.Dal() returns and compares ids, names, numbers or shapes with that seeded data. Shapes
 * are compared with STEquals against GeometryToolsTests.Shape, so a shape passes when it covers
 * the same points, even if its vertices are written in another order. One test also opens its own
 * SqlConnection, to read back a column that an update wrote.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using Microsoft.SqlServer.Types;
using PelvoZa.DataAccess.DTO;
using PelvoZa.LibDTO;
using PelvoZa.libSvDTO;
using Xunit;

namespace PelvoZa.DataAccess.Tests
{
    public class CensusDataTests
    {
        [Fact]
        public void XGetRegionsInViewReadsTheRegionsInTheBox()
        {
            // The last four numbers bound a box from latitude 30.1 to 30.9 and longitude -97.9 to
            // -97.1. The one region expected is the square from -98 to -97 and 30 to 31, and its
            // centre longitude is (-98 + -97) / 2 = -97.5.
            SQLRegionDTO region = StandIn.Dal().xgetRegionsInView(12, 1, 30.9, -97.1, 30.1, -97.9).Single();

            Assert.Equal(1, region.regionID);
            Assert.Equal(-97.5, region.centerLngX);
            Assert.True((bool)region.mapGeom.STEquals(GeometryToolsTests.Shape("POLYGON ((-98 30, -97 30, -97 31, -98 31, -98 30))")));
        }

        [Fact]
        public void GetRegionsShapesInViewLeavesOutRegionsOutsideTheBox()
        {
            // The box runs from latitude 30.2 to 30.8 and longitude -97.8 to -96.2. Regions 1 and
            // 3 fall inside it and region 2 must be left out.
            List<SQLRegionDTO> regions = StandIn.Dal().GetRegionsShapesInView(12, 1, 30.8, -96.2, 30.2, -97.8);

            Assert.Equal(new[] { 1, 3 }, regions.Select(r => r.regionID));
        }

        [Fact]
        public void GetShapeRegionIDsFindsTheRegionsADrawnShapeMeets()
        {
            // PointDTO takes latitude first. The ring spans latitude 30.8 to 31.2, so it crosses
            // 31, the top edge of region 1's square, and meets both regions in the assertion.
            MapMultiShapeDTO drawn = new MapMultiShapeDTO { shapeType = MapMultiShapeType.Polygon };
            drawn.shapeList.Add(new MapMultiShapeEntryDTO
            {
                ExteriorRing = new List<PointDTO>
                {
                    new PointDTO(30.8, -97.5), new PointDTO(30.8, -97.3), new PointDTO(31.2, -97.3),
                    new PointDTO(31.2, -97.5), new PointDTO(30.8, -97.5)
                }
            });

            Assert.Equal(new[] { 1, 2 }, StandIn.Dal().GetShapeRegionIDs(1, drawn));
        }

        [Fact]
        public void GetShapeUogIDsReadsOnlyTheLayersShapes()
        {
            Assert.Equal(new[] { 1003 }, StandIn.Dal().GetShapeUogIDs("POINT (-96.5 30.5)", 1));
        }

        [Fact]
        public void GetRegions()
        {
            Assert.Equal(new[] { 101, 102 }, StandIn.Dal().GetRegions(new LayerDTO { layerid = 2 }).Select(r => r.regionID));
        }

        [Fact]
        public void GetRegionListShapesReadsSimplifiedCountiesBelowZoomTen()
        {
            // Last() relies on the rows coming back in region order, so region 3 comes last. At
            // zoom 10 its full shape has 6 points, and at zoom 9 the simplified one has 5.
            SQLRegionDTO detailed = StandIn.Dal().GetRegionListShapes(10, 1, new List<int> { 1, 3 }).Last();
            SQLRegionDTO simplified = StandIn.Dal().GetRegionListShapes(9, 1, new List<int> { 1, 3 }).Last();

            Assert.Equal(3, detailed.regionID);
            Assert.Equal(6, (int)detailed.mapGeom.STNumPoints());
            Assert.Equal(5, (int)simplified.mapGeom.STNumPoints());
        }

        [Fact]
        public void UpdateLayerRegionReturnsTheStoredRegion()
        {
            // Long enough (over 4000 characters) to travel as nvarchar(max) and to come back in
            // several packets.
            string edge = string.Join(", ", Enumerable.Range(0, 400).Select(i => (-97.5 + i / 800.0) + " 30"));
            // The edge puts 400 points along latitude 30, from -97.5 to -97.5 + 399/800 =
            // -97.00125. The polygon is still the rectangle from -97.5 to -97 and 30 to 30.6.
            string wkt = "POLYGON ((" + edge + ", -97 30, -97 30.6, -97.5 30.6, -97.5 30))";

            // The last four arguments repeat the rectangle's bounds: 30.6 north, -97 east, 30
            // south, -97.5 west.
            SQLRegionDTO region = StandIn.Dal().UpdateLayerRegion(2, 102, -97.3, 30.3, wkt, 30.6, -97, 30, -97.5).Single();

            Assert.Equal(-97.3, region.centerLngX);
            Assert.Equal(30.3, region.centerLatY);
            Assert.True((bool)region.mapGeom.STEquals(GeometryToolsTests.Shape(wkt)));
            // A fresh read through GetRegions shows that the new centre was stored, and not only
            // echoed in the reply.
            Assert.Equal(30.3, StandIn.Dal().GetRegions(new LayerDTO { layerid = 2 }).Last().centerLatY);
        }

        [Fact]
        public void GetRegionDataNamesEachValue()
        {
            List<RegionDataNameAndValueDTO> data = StandIn.Dal().GetRegionData(1, 1);

            // The values come back in dictionary order, and each one is paired with its field
            // name.
            Assert.Equal(new[] { "NAME=Travis", "POP100=1024266", "VAP=787421" }, data.Select(d => d.fieldName + "=" + d.dataValue));
        }

        [Fact]
        public void GetRegionsListName()
        {
            List<RegionDataDTO> names = StandIn.Dal().GetRegionsListName(1, new List<int> { 1, 3 }, 1);

            Assert.Equal(new[] { "Travis", "Bastrop" }, names.Select(n => n.dataValue));
        }

        [Fact]
        public void GetRegionListDataKeepsToTheListedSourceLayers()
        {
            List<RegionDataDTO> data = StandIn.Dal().GetRegionListData(1, new List<int> { 1, 2 }, "1", "2");

            // Only source layers 1 and 2 are listed, so each region gives one value.
            Assert.Equal(new[] { "1:1024266", "2:422679" }, data.Select(d => d.regionID + ":" + d.dataValue));
        }

        [Fact]
        public void DistrictSummariesSumTheListedRegions()
        {
            // The returned row carries the district id 7 that was passed in, not either region's
            // id. Its value is the sum over regions 101 and 102.
            RegionDataDTO sum = StandIn.Dal().GetDistrictDataSummary(7, "101,102", "2", "2").Single();
            List<ACSDistrictSummaryDataDTO> acs = StandIn.Dal().GetACSDistrictDataSummary(7, "1,3", "1", "2,3");

            Assert.Equal(7, sum.regionID);
            Assert.Equal("8000", sum.dataValue);
            Assert.Equal(new[] { "2:1098437", "3:842981" }, acs.Select(a => a.dictionaryID + ":" + a.dataValue));
        }

        [Fact]
        public void GetACSDictionaryIDs()
        {
            Assert.Equal(new[] { "601", "602" }, StandIn.Dal().GetACSDictionaryIDs("B19013,B19301"));
        }

        [Fact]
        public void GetACSReportDefinition()
        {
            ACSDistrictSummaryReportDefinitionDTO definition = StandIn.Dal().GetACSReportDefinition().Last();

            Assert.Equal("B19301", definition.tableID);
            Assert.Equal(601, definition.parentDictionaryID);
        }

        [Fact]
        public void GetCensusGeometryGivesMinusOneForNoParentOrLayer()
        {
            List<CensusGeometryDTO> shapes = StandIn.Dal().GetCensusGeometry();

            // A shape with no parent or layer reads as -1 rather than failing on a database null.
            Assert.Equal(-1, shapes[0].parentUogID);
            Assert.Equal(-1, shapes[0].layerID);
            Assert.Equal(1000, shapes[1].parentUogID);
            Assert.Equal("48453", shapes[1].doj00);
        }

        [Fact]
        public void GetCensusGeometryInfoCountsTheCensusShapes()
        {
            Assert.Equal(4, StandIn.Dal().GetCensusGeometryInfo());
        }

        [Fact]
        public void GetDistrictGeographyShape()
        {
            List<SqlGeography> shapes = StandIn.Dal().GetDistrictGeographyShape("1001,1003");

            Assert.Equal(2, shapes.Count);
            // A geography's area is in square metres, so this range is 10,000 to 12,000 square
            // kilometres. That is about the size of a one-degree cell near latitude 30 (about 111
            // km by 96 km).
            Assert.InRange((double)shapes[0].STArea(), 1.0e10, 1.2e10);
        }

        [Fact]
        public void GetDistrictGeometryShape()
        {
            SqlGeometry shape = StandIn.Dal().GetDistrictGeometryShape("1002").Single();

            // A geometry's area is in its planar coordinate units and is checked to 6 decimal
            // places.
            Assert.Equal(1.0, (double)shape.STArea(), 6);
        }

        [Fact]
        public void GetDistrictGeographyShapesByLayer()
        {
            List<RegionShapeForReductionDTO> shapes = StandIn.Dal().GetDistrictGeographyShapesByLayer(1);

            Assert.Equal(new[] { 1, 2 }, shapes.Select(s => s.regionID));
            Assert.StartsWith("POLYGON", shapes[1].mapGeog.ToString());
        }

        [Fact]
        public void UpdateDistrictGeographyShapesByLayerStoresTheReducedShapes()
        {
            List<RegionShapeForReductionDTO> shapes = StandIn.Dal().GetDistrictGeographyShapesByLayer(2);

            StandIn.Dal().UpdateDistrictGeographyShapesByLayer(shapes);

            // The stored column is read straight from the table, because no data-access method
            // shown here returns mapObjectReduced.
            using (SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["PelvoZa.MapServer.Properties.Settings.Reap"].ConnectionString))
            {
                con.Open();
                object reduced = new SqlCommand("SELECT mapObjectReduced FROM tl10All10Geo WHERE regionID = 101", con).ExecuteScalar();
                // The two values are compared as text, so the reduced shape must round-trip
                // through the database without any change to its well-known text.
                Assert.Equal(shapes[0].mapGeog.ToString(), reduced.ToString());
            }
        }

        [Fact]
        public void GetCountyShapes()
        {
            ShapeDTO county = StandIn.Dal().GetCountyShapes().First();

            Assert.Equal("Travis", county.name);
            Assert.StartsWith("POLYGON", county.wkt);
            Assert.Equal(30.5, county.centerLatY);
        }

        [Fact]
        public void GetLayerFieldData()
        {
            LayerFieldDataDTO field = StandIn.Dal().GetLayerFieldData(2).Last();

            Assert.Equal(2, field.layerID);
            Assert.Equal(2, field.dictionaryID);
            Assert.Equal("POP100", field.fieldName);
        }

        [Fact]
        public void GetDataDictionaryParts()
        {
            List<DataDictionaryPartDTO> parts = StandIn.Dal().GetDataDictionaryParts();

            Assert.True(parts[0].isChildRequired);
            Assert.True(parts[1].isData);
            Assert.Equal(1, parts[1].parent);
        }

        [Fact]
        public void GetDataDictionaryDenominators()
        {
            Assert.Equal(new[] { 2, 3 }, StandIn.Dal().GetDataDictionaryDenominators("3").Select(d => d.denominatorDictionaryID));
        }
    }
}
