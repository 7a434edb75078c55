/*
 * Converts between SqlGeometry values and the map DTOs, builds rectangular boxes, merges lists of
 * shapes and picks a label point inside a shape. Reading goes from ToMapMultiShapeDTO into the
 * recursive BuildMapMultiShapeDTOEntry, which splits multi-geometries into a flat list of entries
 * whose points carry Y before X. Writing goes the other way: BuildShape and the box builders
 * assemble WKT text with invariant-culture numbers and parse it with SRID 4326. AggregateShapes
 * chains an aggregate, a self-union, the PolygonTools reduction and CreateNewGeomFromReducedShape,
 * and falls back to UnionSQLGeometries or the self-union when that chain yields null or empty. The
 * class has no fields, so calls share no state.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Text;

using Microsoft.SqlServer.Types;
using PelvoZa.libSvDTO;

namespace PelvoZa.DataAccess.SQLServerTypes
{
    public static class TOOLS_SQLGeometry
    {
        #region SQLGeometry to MapMultiShapeDTO

        /// <summary>
        /// The DTO's shapeType records only the top-level type, while shapeList holds the flattened
        /// pieces; for a MULTIPOLYGON of three polygons the result has shapeType MultiPolygon and
        /// three Polygon entries.
        /// </summary>
        public static MapMultiShapeDTO ToMapMultiShapeDTO(SqlGeometry sqlGeom)
        {
            MapMultiShapeDTO mapShapeDTO = new MapMultiShapeDTO();

            // This starting value is overwritten through the out parameter below.
            MapMultiShapeType shapeType = new MapMultiShapeType();

            // Entries are appended straight into shapeList, so it must already be a list after the
            // DTO is constructed.
            BuildMapMultiShapeDTOEntry(sqlGeom, out shapeType, mapShapeDTO.shapeList);

            mapShapeDTO.shapeType = shapeType;

            return mapShapeDTO;
        }

        /// <summary>
        /// Upper-casing both the geometry type name and the enum member name makes the match ignore
        /// case, so enum members must be spelled like the OGC type names. A type matching no
        /// branch, such as GeometryCollection, leaves parentShapeType at the enum's zero value and
        /// adds nothing to the list.
        /// </summary>
        public static void BuildMapMultiShapeDTOEntry(SqlGeometry sqlGeom, out MapMultiShapeType parentShapeType, List<MapMultiShapeEntryDTO> mapShapeList)
        {
            parentShapeType = new MapMultiShapeType();
            string sqlGeomShapeType;
            int j;

            sqlGeomShapeType = sqlGeom.STGeometryType().ToString().ToUpper();

            if (sqlGeomShapeType == MapMultiShapeType.Polygon.ToString().ToUpper())
            {
                parentShapeType = MapMultiShapeType.Polygon;
                mapShapeList.Add(ToMapMultiShapePolygon(sqlGeom));
            }

            else if (sqlGeomShapeType == MapMultiShapeType.MultiPolygon.ToString().ToUpper())
            {
                parentShapeType = MapMultiShapeType.MultiPolygon;
                // STGeometryN is 1-based, hence the loop from 1 through STNumGeometries inclusive.
                // Each child recurses, so its entries land in the same list in order; the child's
                // own type is discarded and only the parent keeps MultiPolygon.
                for (j = 1; j <= sqlGeom.STNumGeometries(); j++)
                {
                    MapMultiShapeType tempShapeType = new MapMultiShapeType();
                    SqlGeometry tempSqlShape = sqlGeom.STGeometryN(j);
                    BuildMapMultiShapeDTOEntry(tempSqlShape, out tempShapeType, mapShapeList);
                }
            }

            else if (sqlGeomShapeType == MapMultiShapeType.LineString.ToString().ToUpper())
            {
                parentShapeType = MapMultiShapeType.LineString;
                mapShapeList.Add(ToMapMultiShapeLineString(sqlGeom));
            }

            else if (sqlGeomShapeType == MapMultiShapeType.MultiLineString.ToString().ToUpper())
            {
                parentShapeType = MapMultiShapeType.MultiLineString;
                for (j = 1; j <= sqlGeom.STNumGeometries(); j++)
                {
                    MapMultiShapeType tempShapeType = new MapMultiShapeType();
                    SqlGeometry tempSqlShape = sqlGeom.STGeometryN(j);
                    BuildMapMultiShapeDTOEntry(tempSqlShape, out tempShapeType, mapShapeList);
                }
            }

            else if (sqlGeomShapeType == MapMultiShapeType.Point.ToString().ToUpper())
            {
                parentShapeType = MapMultiShapeType.Point;
                // A point goes through GetLineString, so its entry's ExteriorRing holds a single
                // PointDTO.
                mapShapeList.Add(ToMapMultiShapePoint(sqlGeom));
            }

            else if (sqlGeomShapeType == MapMultiShapeType.MultiPoint.ToString().ToUpper())
            {
                parentShapeType = MapMultiShapeType.MultiPoint;
                for (j = 1; j <= sqlGeom.STNumGeometries(); j++)
                {
                    MapMultiShapeType tempShapeType = new MapMultiShapeType();
                    SqlGeometry tempSqlShape = sqlGeom.STGeometryN(j);
                    BuildMapMultiShapeDTOEntry(tempSqlShape, out tempShapeType, mapShapeList);
                }
            }
        }

        /// <summary>
        /// The entry keeps the exterior ring and each interior ring (hole) as separate point lists.
        /// </summary>
        private static MapMultiShapeEntryDTO ToMapMultiShapePolygon(SqlGeometry sqlGeom)
        {
            return new MapMultiShapeEntryDTO()
            {
                shapeType = MapMultiShapeType.Polygon,
                ExteriorRing = GetExteriorRing(sqlGeom),
                InteriorRings = GetInteriorRings(sqlGeom)
            };
        }

        private static MapMultiShapeEntryDTO ToMapMultiShapeLineString(SqlGeometry sqlGeom)
        {
            return new MapMultiShapeEntryDTO()
            {
                shapeType = MapMultiShapeType.LineString,
                ExteriorRing = GetLineString(sqlGeom)
            };
        }

        private static MapMultiShapeEntryDTO ToMapMultiShapePoint(SqlGeometry sqlGeom)
        {
            return new MapMultiShapeEntryDTO()
            {
                shapeType = MapMultiShapeType.Point,
                ExteriorRing = GetLineString(sqlGeom)
            };
        }

        /// <summary>
        /// A ring with two or fewer points yields an empty list. Each PointDTO is built from Y then
        /// X, and other methods in this class read latitude from Y and longitude from X.
        /// </summary>
        private static List<PointDTO> GetExteriorRing(SqlGeometry sqlGeom)
        {
            List<PointDTO> coords = new List<PointDTO>();
            SqlGeometry sqlRing = sqlGeom.STExteriorRing();
            if (sqlRing.STNumPoints() > 2)
                for (int j = 1; j <= sqlRing.STNumPoints(); j++)
                    coords.Add(new PointDTO((double)sqlRing.STPointN(j).STY, (double)sqlRing.STPointN(j).STX));
            return coords;
        }

        private static List<List<PointDTO>> GetInteriorRings(SqlGeometry sqlGeom)
        {
            List<List<PointDTO>> ringList = new List<List<PointDTO>>();

            // STNumInteriorRing returns a SqlInt32, so it is cast to drive the 1-based loop.
            int numRings = (int)sqlGeom.STNumInteriorRing();

            for (int j = 1; j <= numRings; j++)
            {
                SqlGeometry sqlRing = sqlGeom.STInteriorRingN(j);

                // Rings of two or fewer points are dropped with no placeholder, so a result index
                // may not match the source ring number: if hole 1 is skipped, hole 2 becomes
                // element 0.
                if (sqlRing.STNumPoints() > 2)
                {
                    List<PointDTO> ring = new List<PointDTO>();
                    for (int k = 1; k <= sqlRing.STNumPoints(); k++)
                        ring.Add(new PointDTO((double)sqlRing.STPointN(k).STY, (double)sqlRing.STPointN(k).STX));

                    ringList.Add(ring);
                }
            }

            return ringList;
        }

        private static List<PointDTO> GetLineString(SqlGeometry sqlGeom)
        {
            List<PointDTO> ring = new List<PointDTO>();

            // Works for any geometry with vertices; for a point STNumPoints is 1, giving one
            // PointDTO.
            for (int j = 1; j <= sqlGeom.STNumPoints(); j++)
                ring.Add(new PointDTO((double)sqlGeom.STPointN(j).STY, (double)sqlGeom.STPointN(j).STX));

            return ring;
        }

        /// <summary>
        /// Only Polygon is accepted, and only the first entry's exterior ring is written; interior
        /// rings and further entries are ignored. For points (1,2) and (3,4) the pieces join with
        /// spaces into "POLYGON(( 2 1,4 3 ))" since longitude is X. The parser rejects a ring that
        /// is not closed, so the first point must be repeated at the end.
        /// </summary>
        public static SqlGeometry BuildShape(MapMultiShapeDTO mapShape)
        {
            List<string> shape = new List<string>();
            if (mapShape.shapeType == MapMultiShapeType.Polygon)
            {
                shape.Add("POLYGON((");
                var ls = new List<string>();
                foreach (PointDTO point in mapShape.shapeList[0].ExteriorRing)
                    ls.Add(point.longitude.ToString(CultureInfo.InvariantCulture) + " " + point.latitude.ToString(CultureInfo.InvariantCulture));
                shape.Add(string.Join(",", ls));
                shape.Add("))");
            }
            else
            {
                // Any other shape type ends here with an exception instead of producing text.
                throw new Exception("BuildShape failed, unexpected shape type " + mapShape.shapeType.ToString());
            }

            string shapeJoin = string.Join(" ", shape);

            return SqlGeometry.STGeomFromText(new SqlChars(new SqlString(shapeJoin)), 4326);
        }

        #endregion

        /////////////////////////////////////////////////////////////////////////////

        #region Build BoundingBoxDTO

        // Method to swap two values so that the first is the smaller one
        private static void MakeFirstSmaller<T>(ref T a, ref T b) where T : IComparable
        {
            // Only a strictly greater first value swaps; equal values stay. With a = 5 and b = 2
            // the values become a = 2, b = 5.
            if (a.CompareTo(b) > 0)
            {
                T c = a;
                a = b;
                b = c;
            }
        }

        // Method to get SqlGeometry corner vertices as box
        public static BoundingBoxDTO GeometrySTEnvelopeToBox(SqlGeometry box)
        {
            box.MakeValid();

            // Points 1 and 3 of a five-point rectangular ring, such as one from STEnvelope, are
            // diagonal corners. Sorting below means the ring's start corner doesn't matter.
            SqlGeometry pointN1 = box.STPointN(1);
            SqlGeometry pointN3 = box.STPointN(3);

            // Value throws if a corner is missing, as with an empty geometry.
            double xTmp1 = pointN1.STX.Value;
            double yTmp1 = pointN1.STY.Value;
            double xTmp2 = pointN3.STX.Value;
            double yTmp2 = pointN3.STY.Value;

            MakeFirstSmaller(ref xTmp1, ref xTmp2);
            MakeFirstSmaller(ref yTmp1, ref yTmp2);

            // Arguments go as max Y, min X, min Y, max X. Corners (10, 20) and (4, 30) sort to x
            // 4..10 and y 20..30, giving (30, 4, 20, 10).
            BoundingBoxDTO returnValue = new BoundingBoxDTO(yTmp2, xTmp1, yTmp1, xTmp2);
            return returnValue;
        }

        // Method to build a box from point and offset
        public static SqlGeometry BuildBoxFromPoint(double latitude, double longitude, double offset)
        {
            // Latitude 10, longitude 20 and offset 1 give north 11, south 9, east 19, west 21, so
            // the box spans longitudes 19 to 21 and latitudes 9 to 11.
            double north = latitude + offset;
            double south = latitude - offset;
            double east = longitude - offset;
            double west = longitude + offset;

            SqlGeometry box = BuildBoxFromCorners(north, south, east, west);
            return box;
        }

        // Method to build box from BoundingBox
        public static SqlGeometry BuildBoxFromBoundingBoxDTO(BoundingBoxDTO boundingBox)
        {
            // The north-west corner's longitude goes to the east parameter and the south-east
            // corner's to west; the resulting ring still spans both longitudes, since the box
            // builder only uses them as the two X edges.
            double north = boundingBox.northWest.latitude;
            double south = boundingBox.southEast.latitude;
            double east = boundingBox.northWest.longitude;
            double west = boundingBox.southEast.longitude;
            SqlGeometry box = BuildBoxFromCorners(north, south, east, west);
            return box;
        }

        // Method to build a box from corners
        public static SqlGeometry BuildBoxFromCorners(double north, double south, double east, double west)
        {
            // The ring visits (west, south), (east, south), (east, north), (west, north) and
            // returns to (west, south), giving the five points a closed polygon ring needs.
            // Direction doesn't change the area a planar SqlGeometry covers. Invariant culture
            // keeps '.' as decimal mark.
            StringBuilder wkt = new StringBuilder();
            wkt.Append("POLYGON((");
            wkt.Append(west.ToString(CultureInfo.InvariantCulture) + " " + south.ToString(CultureInfo.InvariantCulture) + ",");
            wkt.Append(east.ToString(CultureInfo.InvariantCulture) + " " + south.ToString(CultureInfo.InvariantCulture) + ",");
            wkt.Append(east.ToString(CultureInfo.InvariantCulture) + " " + north.ToString(CultureInfo.InvariantCulture) + ",");
            wkt.Append(west.ToString(CultureInfo.InvariantCulture) + " " + north.ToString(CultureInfo.InvariantCulture) + ",");
            wkt.Append(west.ToString(CultureInfo.InvariantCulture) + " " + south.ToString(CultureInfo.InvariantCulture));
            wkt.Append("))");

            SqlChars sc = new SqlChars(new SqlString(wkt.ToString()));

            SqlGeometry box = SqlGeometry.STGeomFromText(sc, 4326);

            return box;
        }

        #endregion

        /////////////////////////////////////////////////////////////////////////////

        #region Aggregation Work

        /// <summary>
        /// Attempts to aggregate a list of geometries by merging them into a single geometry
        /// </summary>
        /// <param name="geometryList">the list of geometries to aggregate.</param>
        public static SqlGeometry AggregateShapes(List<SqlGeometry> geometryList)
        {
            // The order matters: collect all inputs, self-union, reduce, rebuild, then fall back
            // on null or empty results.
            SqlGeometry mergedShapeRough = new SqlGeometry();

            #region PRIMARY METHOD
            // The aggregate is driven in its contract order: Init once, Accumulate per geometry,
            // then Terminate for the combined result.
            SQLSpatialTools.GeometryCollectionAggregate geomAggregate = new SQLSpatialTools.GeometryCollectionAggregate();
            geomAggregate.Init();

            for (int i = 0; i < geometryList.Count; i++)
            {
                geomAggregate.Accumulate(geometryList[i]);
            }

            mergedShapeRough = geomAggregate.Terminate();
            // A self-union dissolves the collection's overlapping members into one geometry with
            // shared boundaries merged.
            mergedShapeRough = mergedShapeRough.STUnion(mergedShapeRough);

            // Kept aside as the fallback when the reduced rebuild ends up empty.
            SqlGeometry geometryListMergedFirst = mergedShapeRough;

            // The polygons are extracted with a setting of 20 and cleaned before the WKT rebuild.
            List<Polygon> polygons = PolygonTools.GetPolygons(mergedShapeRough, 20);

            List<Polygon> polygonsCleaned = PolygonTools.CleanPolygons(polygons);

            SqlGeometry newGeometry = CreateNewGeomFromReducedShape(polygonsCleaned);

            mergedShapeRough = newGeometry.MakeValid();

            // If the rebuild produced nothing, the pairwise tree union of the original inputs is
            // used.
            if (mergedShapeRough.IsNull)
            {
                mergedShapeRough = UnionSQLGeometries(geometryList);
            }

            // SqlGeometry.ToString gives WKT, so an empty result such as "POLYGON EMPTY" is caught
            // by this text test and replaced with the self-unioned shape.
            if (mergedShapeRough.ToString().Contains("EMPTY"))
            {
                mergedShapeRough = geometryListMergedFirst;
            }
            #endregion

            return mergedShapeRough;
        }

        /// <summary>
        /// Locates a geometry that entirely included within a geometry boundary
        /// </summary>
        public static PointDTO GetLabelLocation(SqlGeometry geom)
        {
            // For each component a horizontal line is cast at its envelope's mid-latitude and a
            // vertical one at its mid-longitude; the longest piece of either that lies inside the
            // shape gives the label point, its midpoint. Failures fall back to STPointOnSurface
            // and then to POINT(0 0).
            SqlGeometry labelPoint = new SqlGeometry();

            try
            {
                SqlGeometry longestHorizontal =
                    SqlGeometry.STGeomFromText(
                        new SqlChars(new SqlString("LINESTRING(0.0 0.0 , -0.0000000005 0.0) ")), 4326);
                SqlGeometry longestVertical =
                    SqlGeometry.STGeomFromText(
                        new SqlChars(new SqlString("LINESTRING(0.0 0.0 , -0.0000000005 0.0) ")), 4326);
                for (int i = 1; i <= geom.STNumGeometries(); i++)
                {
                    SqlGeometry geomN = geom.STGeometryN(i);

                    double NWLat;
                    double NWLon;
                    double SELat;
                    double SELon;
                    // Throws if the component's envelope is not a four-corner rectangle, which
                    // lands in the catch below.
                    ExtractPointsFromEnvelope(geomN, out NWLat, out NWLon, out SELat, out SELon);

                    // The midpoint of the envelope: NWLat 40 and SELat 30 give 30 + 5 = 35.
                    double LAT = ((NWLat - SELat) / 2) + SELat;
                    double LON = ((NWLon - SELon) / 2) + SELon;

                    // The horizontal probe runs from (NWLon, LAT) to (SELon, LAT) across the whole
                    // envelope; the vertical one below from (LON, NWLat) to (LON, SELat). Each
                    // call keeps whichever is longer, the best so far or this component's
                    // intersection.
                    longestHorizontal = GetLongestGeometryIntersectingLine(longestHorizontal, geomN, NWLon, SELon, LAT, LAT);
                    longestVertical = GetLongestGeometryIntersectingLine(longestVertical, geomN, LON, LON, NWLat, SELat);

                }

                // On equal lengths the vertical line is used.
                if (longestHorizontal.STLength() > longestVertical.STLength())
                {
                    labelPoint = BuildGeometryLabelPoint(geom, longestHorizontal);

                }
                else
                {
                    labelPoint = BuildGeometryLabelPoint(geom, longestVertical);
                }

                // The midpoint of an intersection can still fall outside, e.g. when the
                // intersection has several pieces, and STCentroid can lie outside a concave shape,
                // so containment is checked once more.
                if (!geom.STContains(labelPoint))
                {
                    labelPoint = geom.STPointOnSurface();
                }

            }
            catch (Exception)
            {
                try
                {
                    labelPoint = geom.STPointOnSurface();
                }
                catch
                {
                    // Reached only when STPointOnSurface itself throws, giving a point at the
                    // origin.
                    labelPoint = SqlGeometry.STGeomFromText(new SqlChars(new SqlString("POINT(0.0 0.0)")), 4326);
                }

            }

            PointDTO point = new PointDTO();
            point.latitude = 0;
            point.longitude = 0;

            // Guards an empty label geometry; the DTO then keeps latitude and longitude 0.
            if (labelPoint.STNumPoints() > 0)
            {
                point.latitude = (double)labelPoint.STPointN(1).STY;
                point.longitude = (double)labelPoint.STPointN(1).STX;
            }

            return point;

        }

        /// <summary>
        /// Constructs a geometry that is fully contained within a geometry boundary
        /// </summary>
        private static SqlGeometry BuildGeometryLabelPoint(SqlGeometry geom, SqlGeometry intersectLine)
        {
            // Midpoint of the line's endpoints: start (2, 5) and end (8, 5) give (5, 5). For a
            // multi-part intersection the endpoints come from the first and last parts, so the
            // midpoint may fall in a gap.
            double pointLat = ((double)intersectLine.STStartPoint().STY - (double)intersectLine.STEndPoint().STY) / 2 + (double)intersectLine.STEndPoint().STY;
            double pointLon = ((double)intersectLine.STStartPoint().STX -
                               (double)intersectLine.STEndPoint().STX) / 2 + (double)intersectLine.STEndPoint().STX;


            SqlGeometry point = SqlGeometry.STGeomFromText(new SqlChars(new SqlString("POINT(" + pointLon.ToString(CultureInfo.InvariantCulture) + " " + pointLat.ToString(CultureInfo.InvariantCulture) + ")")), 4326);

            // STWithin excludes a point lying only on the boundary; such points fall back to the
            // centroid.
            if (point.STWithin(geom))
            {
                return point;
            }
            return geom.STCentroid();
        }

        /// <summary>
        /// Locates the longest gemetry with a geometry boundary
        /// </summary>
        private static SqlGeometry GetLongestGeometryIntersectingLine(SqlGeometry longestLine, SqlGeometry geom, double lonTop, double lonBottom, double latLeft, double latRight)
        {
            // Returns the longer of the line passed in and the intersection of the probe line with
            // geom. The first endpoint is (lonTop, latLeft) and the second (lonBottom, latRight).
            SqlGeometry returnLongestLine = longestLine;
            double longestLength = (double)longestLine.STLength();

            try
            {
                SqlChars horizontal = new SqlChars(new SqlString("LINESTRING(" + lonTop.ToString(CultureInfo.InvariantCulture) + " " + latLeft.ToString(CultureInfo.InvariantCulture) + ", " + lonBottom.ToString(CultureInfo.InvariantCulture) + " " + latRight.ToString(CultureInfo.InvariantCulture) + ")"));
                SqlGeometry testGeom = SqlGeometry.STGeomFromText(horizontal, 4326);
                // The intersection keeps only the parts of the probe inside geom, so its length
                // measures how far the shape extends along that line.
                SqlGeometry geomIntersection = testGeom.STIntersection(geom);

                for (int i = 1; i <= geom.STNumGeometries(); i++)
                {
                    SqlGeometry geomN = geom.STGeometryN(i);

                    if (geomIntersection.STLength() > longestLength)
                    {
                        returnLongestLine = geomIntersection;
                        longestLength = (double)geomIntersection.STLength();

                    }

                }

            }
            catch
            {

            }

            return returnLongestLine;
        }

        /// <summary>
        /// Extracts verticies from regional bound envelopes. Longitude corresponds to X. Latitude corresponds to Y
        /// </summary>
        private static void ExtractPointsFromEnvelope(SqlGeometry geom, out double NWLat, out double NWLon, out double SELat, out double SELon)
        {
            // STEnvelope returns a rectangle whose ring starts at (minX, minY) and runs
            // counter-clockwise, so point 2 is (maxX, minY), the south-east corner, and point 4 is
            // (minX, maxY), the north-west corner. An envelope with fewer points makes these reads
            // throw.
            SqlGeometry envelope = geom.STEnvelope();

            NWLat = (double)envelope.STPointN(4).STY;
            NWLon = (double)envelope.STPointN(4).STX;
            SELat = (double)envelope.STPointN(2).STY;
            SELon = (double)envelope.STPointN(2).STX;

        }

        /// <summary>
        /// Constructs a reduced (simplified) geometry
        /// </summary>
        public static SqlGeometry CreateNewGeomFromReducedShape(List<Polygon> polygonsCleaned)
        {
            // With no polygons the default SqlGeometry is returned without parsing anything.
            SqlGeometry geom = new SqlGeometry();

            StringBuilder strBuilder = new StringBuilder();
            // One polygon yields "POLYGON((ring),(hole))"; two yield
            // "MULTIPOLYGON(((ring1)),((ring2)))", the opening "(" or "),((" written per polygon
            // and the closing parentheses below completing each form.
            if (polygonsCleaned.Count() > 1)
            {
                strBuilder.Append("MULTIPOLYGON((");
            }
            else if (polygonsCleaned.Count() == 1)
            {
                strBuilder.Append("POLYGON(");
            }
            else
            {
                return geom;
            }

            int index = 0;
            foreach (Polygon polygon in polygonsCleaned)
            {
                if (index == 0)
                {
                    strBuilder.Append("(");
                }
                else
                {
                    strBuilder.Append("),((");
                }

                // pointIndex counts from 1 so every point but the last gets a trailing comma. The
                // points are written in stored order, so the parser requires each list to begin
                // and end at the same point.
                int pointIndex = 1;
                foreach (SqlGeometry point in polygon.polyPoints)
                {
                    if (pointIndex < polygon.polyPoints.Count)
                    {
                        // Value throws on a point with a null coordinate.
                        strBuilder.Append(point.STX.Value.ToString(CultureInfo.InvariantCulture) + " " + point.STY.Value.ToString(CultureInfo.InvariantCulture) + ",");
                    }
                    else
                    {
                        strBuilder.Append(point.STX.Value.ToString(CultureInfo.InvariantCulture) + " " + point.STY.Value.ToString(CultureInfo.InvariantCulture));
                    }

                    pointIndex++;

                }

                strBuilder.Append(")");

                // Each hole follows its exterior ring as ",(...)" inside the same polygon's
                // parentheses.
                foreach (interiorRing ir in polygon.irRingList)
                {
                    strBuilder.Append(",(");

                    pointIndex = 1;
                    foreach (SqlGeometry point in ir.irPoints)
                    {
                        if (pointIndex < ir.irPoints.Count)
                        {
                            strBuilder.Append(point.STX.Value.ToString(CultureInfo.InvariantCulture) + " " + point.STY.Value.ToString(CultureInfo.InvariantCulture) + ",");
                        }
                        else
                        {
                            strBuilder.Append(point.STX.Value.ToString(CultureInfo.InvariantCulture) + " " + point.STY.Value.ToString(CultureInfo.InvariantCulture));
                        }

                        pointIndex++;

                    }

                    strBuilder.Append(")");
                }

                index++;
            }

            // Closes the outer parentheses of whichever form was opened at the start.
            if (polygonsCleaned.Count() > 1)
            {
                strBuilder.Append("))");
            }
            else
            {
                strBuilder.Append(")");
            }

            SqlChars geomChars = new SqlChars(new SqlString(strBuilder.ToString()));

            // Throws if the assembled text isn't valid WKT, such as an unclosed ring.
            geom = SqlGeometry.STGeomFromText(geomChars, 4326);

            return geom;
        }

        /////////////////////////////////////////////////////////////////////////////

        #region Union Geometries

        /// <summary>
        /// Attemtps to unions a list of geometries into a single geometry
        /// </summary>
        public static SqlGeometry UnionSQLGeometries(List<SqlGeometry> geometryList)
        {
            // Unions neighbouring pairs, then recurses on the halved list until one geometry
            // remains. Five inputs give [a∪b, c∪d, e], then [(a∪b)∪(c∪d), e], then one geometry,
            // so depth grows with the log of the count. An empty list returns a default
            // SqlGeometry.
            List<SqlGeometry> unionedGeometries = new List<SqlGeometry>();

            int powerOf2Element = 2;

            int geomIndex = 0;

            while (geomIndex < geometryList.Count)
            {
                // Always replaced on the first inner pass, since the while condition guarantees at
                // least one geometry remains.
                SqlGeometry tempGeometry = new SqlGeometry();

                for (int powerOfIndex = 0; powerOfIndex < powerOf2Element; powerOfIndex++)
                {
                    // Stops a group early when the list runs out, leaving an odd last item to
                    // carry up alone.
                    if (geomIndex >= geometryList.Count)
                    {
                        break;
                    }

                    if (powerOfIndex == 0)
                    {
                        tempGeometry = geometryList[geomIndex];
                    }
                    else
                    {
                    tempGeometry = tempGeometry.STUnion(geometryList[geomIndex]);

                    }

                    geomIndex++;

                }

                unionedGeometries.Add(tempGeometry);

            }

            if (unionedGeometries.Count > 1)
            {
                // Each level has about half as many items, so the recursion ends.
                return UnionSQLGeometries(unionedGeometries);
            }

            else if (unionedGeometries.Count == 1)
            {
                return unionedGeometries.First();
            }

            return new SqlGeometry();

        }

        #endregion

        /// <summary>
        /// Removes slivers (degenerate interior rings) from a geometry
        /// </summary>
        public static SqlGeometry RemoveSlivers(SqlGeometry geom)
        {
            // Only top-level components that are polygons, multipolygons or collections are kept;
            // points and lines are dropped, and an input with none of these yields a default
            // SqlGeometry.
            SqlGeometry returnGeometry = new SqlGeometry();

            int unionedIndex = 0;

            for (int i = 1; i <= geom.STNumGeometries(); i++)
            {
                SqlGeometry tempGeom = geom.STGeometryN(i);

                // The type names are compared exactly, so case must match the OGC names
                // STGeometryType returns.
                if ((string)tempGeom.STGeometryType() == "GeometryCollection" |
                    (string)tempGeom.STGeometryType() == "MultiPolygon" |
                    (string)tempGeom.STGeometryType() == "Polygon"
                    )
                {

                    SqlGeometry tempFixedPolygon = new SqlGeometry();

                    // A single-part component has its small holes removed directly; a multi-part
                    // one recurses so each part is handled the same way.
                    if (tempGeom.STNumGeometries() == 1)
                    {
                        tempFixedPolygon = RemoveGeometryInteriorRings(tempGeom);
                    }
                    else
                    {
                        tempFixedPolygon = RemoveSlivers(tempGeom);
                    }

                    SqlGeometry unionedGeometry;
                    // The first kept piece starts the result; later pieces are unioned onto it.
                    if (unionedIndex == 0)
                    {
                        unionedGeometry = tempFixedPolygon;
                        unionedIndex = unionedIndex + 1;
                    }
                    else
                    {
                        unionedGeometry = returnGeometry.STUnion(tempFixedPolygon);
                    }


                    // A null union or piece resets the result to the whole input geometry, and
                    // later pieces are unioned onto that.
                    if (unionedGeometry.IsNull)
                    {
                        returnGeometry = geom;
                    }
                    else
                    {
                        returnGeometry = unionedGeometry;
                    }

                }

            }

            return returnGeometry;
        }

        /// <summary>
        /// Removes degenerate interior rings from a geometry
        /// </summary>
        public static SqlGeometry RemoveGeometryInteriorRings(SqlGeometry geom)
        {
            // The exterior ring is rebuilt as a filled polygon, then each hole with more than two
            // points and a geography area above 0.0000001 is cut back out with STDifference;
            // smaller holes are left filled in.
            SqlGeometry returnGeom = MakeValidPolygon(geom.STExteriorRing());

            int numInteriorRings = (int)geom.STNumInteriorRing();

            for (int i = 1; i <= numInteriorRings; i++)
            {
                if (geom.STInteriorRingN(i).STNumPoints() > 2)
                {
                    SqlGeometry tempInteriorRing = MakeValidPolygon(geom.STInteriorRingN(i));

                    // The ring's WKT is reparsed as SqlGeography so STArea measures it on the
                    // ellipsoid rather than in planar coordinate units.
                    SqlGeography ringGeog = SqlGeography.STGeomFromText(tempInteriorRing.STAsText(), 4326);

                    double ringArea = (double)ringGeog.STArea();

                    if (ringArea > 0.0000001)
                    {
                        returnGeom = returnGeom.STDifference(tempInteriorRing);
                    }


                }

            }

            return returnGeom;
        }

        /// <summary>
        /// Constructs a valid geometry from an invalid passed in geometry
        /// </summary>
        private static SqlGeometry MakeValidPolygon(SqlGeometry ring)
        {
            // SetSrid must come before BeginGeometry, and each figure must be opened, drawn and
            // ended before EndGeometry allows ConstructedGeometry to be read.
            SqlGeometryBuilder builder = new SqlGeometryBuilder();
            builder.SetSrid(4326);

            builder.BeginGeometry(Microsoft.SqlServer.Types.OpenGisGeometryType.Polygon);

            int startPoint = 2;
            int endPoint = (int)ring.STNumPoints();
            int incrmentSTP = 1;

            double startPointStartX = (double)ring.STStartPoint().STX;
            double startPointStartY = (double)ring.STStartPoint().STY;

            builder.BeginFigure(startPointStartX, startPointStartY);

            // Points 2 through STNumPoints are added as lines from the start point given to
            // BeginFigure.
            for (int startPointIndex = startPoint; startPointIndex <= endPoint; startPointIndex += incrmentSTP)
            {
                builder.AddLine((double)ring.STPointN(startPointIndex).STX, (double)ring.STPointN(startPointIndex).STY);
            }
            // Ending at the start point ensures the figure is closed, which a polygon ring
            // requires; for an already closed ring this repeats the start point, and MakeValid
            // below repairs the result.
            builder.AddLine(startPointStartX, startPointStartY);

            builder.EndFigure();

            builder.EndGeometry();

            return builder.ConstructedGeometry.MakeValid();

        }

        #endregion
    }
}
