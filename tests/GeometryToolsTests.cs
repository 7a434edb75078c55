/*
 * Exercises TOOLS_SQLGeometry and PolygonTools on shapes built from WKT with SRID 4326. LatLng
 * prints points latitude first, so the expected strings show the x/y (longitude, latitude) order
 * of WKT turned around in the DTOs. Several calls run inside InCommaCulture, which sets de-DE and
 * restores the old culture in finally, so any code that writes coordinates with the current
 * culture would produce 30,5 and fail. Shape comparisons use STEquals, which compares point sets,
 * not vertex order or starting vertex.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using Microsoft.SqlServer.Types;
using PelvoZa.DataAccess.SQLServerTypes;
using PelvoZa.libSvDTO;
using Xunit;

namespace PelvoZa.DataAccess.Tests
{
    public class GeometryToolsTests
    {
        internal static SqlGeometry Shape(string wkt)
        {
            // Every shape uses the same SRID because SqlGeometry operations between different
            // SRIDs return null, and the (bool) casts in the assertions would then throw.
            return SqlGeometry.STGeomFromText(new SqlChars(wkt), 4326);
        }

        private static string LatLng(IEnumerable<PointDTO> points)
        {
            // String concatenation formats doubles with the current culture, so this helper is
            // only called outside InCommaCulture.
            return string.Join(" ", points.Select(p => p.latitude + "," + p.longitude));
        }

        /// <summary>
        /// Runs the action where the decimal separator is a comma, as on a German machine.
        /// </summary>
        private static void InCommaCulture(Action action)
        {
            // The culture is saved first and restored in finally, so a failing assertion inside
            // the action cannot leave de-DE set for later tests.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                action();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ToMapMultiShapeDTOGivesOneEntryForEachPartLatitudeFirst()
        {
            // The first part has one hole and the second has none, which gives two Polygon entries
            // under a MultiPolygon, with a hole list on one and an empty list on the other.
            MapMultiShapeDTO multi = TOOLS_SQLGeometry.ToMapMultiShapeDTO(Shape(
                "MULTIPOLYGON (((-98 30, -97 30, -97 31, -98 30), (-97.9 30.1, -97.2 30.1, -97.2 30.5, -97.9 30.1)), ((-96 30, -95 30, -95 31, -96 30)))"));
            // A line is expected as one LineString entry whose ExteriorRing holds its points.
            MapMultiShapeDTO line = TOOLS_SQLGeometry.ToMapMultiShapeDTO(Shape("LINESTRING (-97 30, -96 31)"));
            MapMultiShapeDTO point = TOOLS_SQLGeometry.ToMapMultiShapeDTO(Shape("POINT (-97 30)"));

            Assert.Equal(MapMultiShapeType.MultiPolygon, multi.shapeType);
            Assert.Equal(new[] { MapMultiShapeType.Polygon, MapMultiShapeType.Polygon }, multi.shapeList.Select(e => e.shapeType));
            // Trace: WKT "-98 30" prints as "30,-98"; all four points come through, the closing
            // repeat included.
            Assert.Equal("30,-98 30,-97 31,-97 30,-98", LatLng(multi.shapeList[0].ExteriorRing));
            Assert.Equal("30.1,-97.9 30.1,-97.2 30.5,-97.2 30.1,-97.9", LatLng(multi.shapeList[0].InteriorRings.Single()));
            Assert.Empty(multi.shapeList[1].InteriorRings);
            Assert.Equal(MapMultiShapeType.LineString, line.shapeList.Single().shapeType);
            Assert.Equal("30,-97 31,-96", LatLng(line.shapeList[0].ExteriorRing));
            Assert.Equal(MapMultiShapeType.Point, point.shapeType);
            Assert.Equal("30,-97", LatLng(point.shapeList.Single().ExteriorRing));
        }

        [Fact]
        public void BuildShapeTakesOnlyPolygons()
        {
            // PointDTO takes latitude then longitude, and the ring is closed by repeating the
            // first point.
            MapMultiShapeDTO polygon = new MapMultiShapeDTO { shapeType = MapMultiShapeType.Polygon };
            polygon.shapeList.Add(new MapMultiShapeEntryDTO
            {
                ExteriorRing = new List<PointDTO> { new PointDTO(30, -98), new PointDTO(30, -97), new PointDTO(31, -97), new PointDTO(30, -98) }
            });

            Assert.True((bool)TOOLS_SQLGeometry.BuildShape(polygon).STEquals(Shape("POLYGON ((-98 30, -97 30, -97 31, -98 30))")));
            // Assert.Throws needs the exact type, so BuildShape must throw a plain Exception for a
            // Point-typed DTO.
            Assert.Throws<Exception>(() => TOOLS_SQLGeometry.BuildShape(new MapMultiShapeDTO { shapeType = MapMultiShapeType.Point }));
            // A fractional longitude is put in so the de-DE run has a decimal separator to get
            // wrong.
            polygon.shapeList[0].ExteriorRing[1] = new PointDTO(30, -97.5);
            InCommaCulture(() => Assert.True((bool)TOOLS_SQLGeometry.BuildShape(polygon).STEquals(Shape("POLYGON ((-98 30, -97.5 30, -97 31, -98 30))"))));
        }

        [Fact]
        public void BoundingBoxBuildersAgree()
        {
            SqlGeometry expected = Shape("POLYGON ((-98 29, -96 29, -96 31, -98 31, -98 29))");

            // The line's extremes are longitude -98 to -96 and latitude 29 to 31, so its envelope
            // is the expected box.
            BoundingBoxDTO box = TOOLS_SQLGeometry.GeometrySTEnvelopeToBox(Shape("LINESTRING (-96 29, -97 30.5, -98 31)").STEnvelope());

            // northWest is the largest latitude with the smallest longitude (31,-98); southEast is
            // (29,-96).
            Assert.Equal("31,-98 29,-96", LatLng(new[] { box.northWest, box.southEast }));
            Assert.True((bool)TOOLS_SQLGeometry.BuildBoxFromBoundingBoxDTO(box).STEquals(expected));
            // Trace: centre latitude 30, longitude -97, offset 1 gives latitude 29 to 31 and
            // longitude -98 to -96, the same box.
            Assert.True((bool)TOOLS_SQLGeometry.BuildBoxFromPoint(30, -97, 1).STEquals(expected));
            // The arguments go north, south, east, west, as the expected box shows.
            Assert.True((bool)TOOLS_SQLGeometry.BuildBoxFromCorners(31, 29, -96, -98).STEquals(expected));
            InCommaCulture(() => Assert.True((bool)TOOLS_SQLGeometry.BuildBoxFromCorners(30.5, 29.5, -96.5, -97.5)
                .STEquals(Shape("POLYGON ((-97.5 29.5, -96.5 29.5, -96.5 30.5, -97.5 30.5, -97.5 29.5))"))));
        }

        [Fact]
        public void AggregateShapesMergesSquaresThatShareAnEdge()
        {
            // The two unit squares share the edge at longitude -97, so a true merge gives one
            // Polygon and not a MultiPolygon.
            SqlGeometry merged = TOOLS_SQLGeometry.AggregateShapes(new List<SqlGeometry>
            {
                Shape("POLYGON ((-98 30, -97 30, -97 31, -98 31, -98 30))"),
                Shape("POLYGON ((-97 30, -96 30, -96 31, -97 31, -97 30))")
            });

            Assert.Equal("Polygon", (string)merged.STGeometryType());
            // Two unit squares give an area of 2, compared to four decimal places.
            Assert.Equal(2, (double)merged.STArea(), 4);
        }

        [Fact]
        public void UnionSQLGeometriesUnionsEveryShape()
        {
            // Three squares in a row are used so the result shows every input was joined, not just
            // the first two.
            SqlGeometry union = TOOLS_SQLGeometry.UnionSQLGeometries(new List<SqlGeometry>
            {
                Shape("POLYGON ((0 0, 1 0, 1 1, 0 1, 0 0))"),
                Shape("POLYGON ((1 0, 2 0, 2 1, 1 1, 1 0))"),
                Shape("POLYGON ((2 0, 3 0, 3 1, 2 1, 2 0))")
            });

            Assert.True((bool)union.STEquals(Shape("POLYGON ((0 0, 3 0, 3 1, 0 1, 0 0))")));
        }

        [Fact]
        public void GetLabelLocationLiesInsideAnLShape()
        {
            // The envelope centre (5,5) lies outside this L shape, so a label placed at the
            // bounding-box centre would fail the STContains check.
            SqlGeometry shape = Shape("POLYGON ((0 0, 10 0, 10 2, 2 2, 2 10, 0 10, 0 0))");

            PointDTO label = TOOLS_SQLGeometry.GetLabelLocation(shape);

            // The point is written longitude first, as WKT expects.
            Assert.True((bool)shape.STContains(Shape("POINT (" + label.longitude + " " + label.latitude + ")")));
            // Expected label: latitude 0.5, longitude 2.5, the point x 2.5, y 0.5, which lies in
            // the shape's lower arm (y 0 to 1).
            InCommaCulture(() => label = TOOLS_SQLGeometry.GetLabelLocation(Shape("POLYGON ((0 0, 5 0, 5 1, 1 1, 1 5, 0 5, 0 0))")));
            Assert.Equal("0.5,2.5", LatLng(new[] { label }));
        }

        [Fact]
        public void RemoveSliversDropsDegenerateHolesAndKeepsRealOnes()
        {
            // The outer ring covers 100, the square hole 1, and the third ring's points all lie on
            // one line, so it has no area.
            SqlGeometry fixedShape = TOOLS_SQLGeometry.RemoveSlivers(Shape(
                "POLYGON ((-100 30, -90 30, -90 40, -100 40, -100 30), (-99 31, -98 31, -98 32, -99 32, -99 31), (-95 35, -94 36, -93 37, -95 35))"));

            // Only the square hole remains, so the area is 100 - 1 = 99.
            Assert.Equal(1, (int)fixedShape.STNumInteriorRing());
            Assert.Equal(99, (double)fixedShape.STArea(), 6);
        }

        [Fact]
        public void ShapeReductionCleansRingsAndDropsShapesTooSmallToKeep()
        {
            // The first part repeats the vertex -97 30 and has a 0.6 by 0.6 hole, the second is a
            // unit square, and the third is only 0.001 degrees on a side.
            SqlGeometry shape = Shape("MULTIPOLYGON (((-98 30, -97 30, -97 30, -97 31, -98 31, -98 30), (-97.8 30.2, -97.2 30.2, -97.2 30.8, -97.8 30.8, -97.8 30.2)),"
                + " ((-96 30, -95 30, -95 31, -96 31, -96 30)), ((-94 30, -93.999 30, -93.999 30.001, -94 30.001, -94 30)))");

            // The results are declared outside the lambda so the assertions can run after the
            // culture is restored.
            List<Polygon> polygons = null;
            List<Polygon> cleaned = null;
            SqlGeometry reduced = null;
            InCommaCulture(() =>
            {
                polygons = PolygonTools.GetPolygons(shape, 8);
                cleaned = PolygonTools.CleanPolygons(polygons);
                reduced = TOOLS_SQLGeometry.CreateNewGeomFromReducedShape(cleaned);
            });

            // Three parts go in and two are expected after cleaning.
            Assert.Equal(3, polygons.Count);
            Assert.Equal(2, cleaned.Count);
            // The repeated vertex is dropped, leaving four corners plus the closing point.
            Assert.Equal(5, cleaned[0].polyPoints.Count);
            // Equal first and last points show the cleaned ring is still closed.
            Assert.True((bool)cleaned[0].polyPoints[0].STEquals(cleaned[0].polyPoints[4]));
            Assert.Equal(5, cleaned[0].irRingList.Single().irPoints.Count);
            Assert.Equal("MultiPolygon", (string)reduced.STGeometryType());
            Assert.True((bool)reduced.STIsValid());
            // An empty list is expected to give a Null geometry, not an exception.
            Assert.True(TOOLS_SQLGeometry.CreateNewGeomFromReducedShape(new List<Polygon>()).IsNull);
        }
    }
}
