/*
 * Reads polygons out of a SqlGeometry and simplifies them for a zoom level. GetPolygons walks each
 * sub-geometry and passes its exterior and interior rings to GetPolyPoints, which snaps every
 * vertex to a grid whose step halves with each level. CleanPolygons then removes repeated points,
 * re-closes each ring on its original first point and keeps only rings left with more than three
 * points. DistinctPointComparer lets Distinct find duplicates by their printed coordinates.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace PelvoZa.DataAccess.SQLServerTypes
{
    public static class PolygonTools
    {
        
        /// <summary>
        /// Two points count as equal when their X and Y print as the same text, so the comparison
        /// is on strings, not numbers.
        /// </summary>
        public class DistinctPointComparer : IEqualityComparer<Microsoft.SqlServer.Types.SqlGeometry>
        {

            public bool Equals(Microsoft.SqlServer.Types.SqlGeometry firstPt, Microsoft.SqlServer.Types.SqlGeometry secondPt)
            {

                return firstPt.STX.ToString() == secondPt.STX.ToString() && firstPt.STY.ToString() == secondPt.STY.ToString();
            }

            // If Equals() returns true for a pair of objects 
            // then GetHashCode() must return the same value for these objects.

            public int GetHashCode(Microsoft.SqlServer.Types.SqlGeometry obj)
            {
               

                // XOR ignores order, so a point (x, y) and its mirror (y, x) get the same code;
                // that only costs Distinct an extra Equals call.
                return obj.STX.ToString().GetHashCode() ^ obj.STY.ToString().GetHashCode();
            }
        } 

        /// <summary>
        /// Changes each input polygon in place and returns only those whose exterior ring keeps
        /// more than three points; dropped polygons still hold their cleaned points.
        /// </summary>
        public static List<Polygon> CleanPolygons(List<Polygon> polygons)
        {


            List<Polygon> newPolygonList = new List<Polygon>();
            foreach (Polygon thisPolygon in polygons)
            {

                // first keeps the ring's opening point so it can be restored at both ends; last
                // starts equal to it, so the loop skips the opening point, which returns only
                // through first. An empty ring throws here.
                Microsoft.SqlServer.Types.SqlGeometry first = thisPolygon.polyPoints[0];
                Microsoft.SqlServer.Types.SqlGeometry last = thisPolygon.polyPoints[0];


                List<Microsoft.SqlServer.Types.SqlGeometry> tempPolyPointList = new List<Microsoft.SqlServer.Types.SqlGeometry>();
                foreach (Microsoft.SqlServer.Types.SqlGeometry g in thisPolygon.polyPoints)
                {
                    // Consecutive repeats are skipped: for example A, A, B, C, A gives B, C, A,
                    // because the opening A matches last.
                    if (!g.STEquals(last))
                    {

                        tempPolyPointList.Add(g);

                    }

                    last = g;
                }
                
                // Distinct removes remaining non-adjacent repeats, keeping each point's first
                // occurrence; for a closed ring A, B, C, D, A the loop gives B, C, D, A, which has
                // none.
                IEnumerable<Microsoft.SqlServer.Types.SqlGeometry> distinctList
                   = tempPolyPointList
                   .Distinct(new DistinctPointComparer());

                thisPolygon.polyPoints = distinctList.ToList();
                  // The ring needs more than three distinct points to be kept; continuing A, B, C,
                  // D, A, A is put back at the front and the last point already equals first,
                  // giving A, B, C, D, A. B, C, A from the earlier example is dropped.
                  if (thisPolygon.polyPoints.Count() >3)
                    {

                    

                           if (!thisPolygon.polyPoints[0].STEquals(first))
                            {

                                thisPolygon.polyPoints.Insert(0,first);

                            }

                           if (!thisPolygon.polyPoints[thisPolygon.polyPoints.Count-1].STEquals(first))
                            {

                                thisPolygon.polyPoints.Add(first);

                            }

                           newPolygonList.Add(thisPolygon);
                    }
                  // This repeats the count test, so interior rings are cleaned only on polygons
                  // that were kept.
                  if (thisPolygon.polyPoints.Count() > 3)
                  {
                      List<interiorRing> iRList = new List<interiorRing>();
                      // Each interior ring goes through the same skip, Distinct and re-close steps
                      // as the exterior ring, and only rings left with more than three points
                      // survive.
                      foreach (interiorRing iR in thisPolygon.irRingList)
                      {
                          first = iR.irPoints[0];
                          last = first;
                          List<Microsoft.SqlServer.Types.SqlGeometry> iRTempPolyPointList = new List<Microsoft.SqlServer.Types.SqlGeometry>();
                          foreach (Microsoft.SqlServer.Types.SqlGeometry g in iR.irPoints)
                          {
                              if (!g.STEquals(last))
                              {

                                  iRTempPolyPointList.Add(g);

                              }

                              last = g;
                          }

                          IEnumerable<Microsoft.SqlServer.Types.SqlGeometry> distinctIRList
                             = iRTempPolyPointList
                             .Distinct(new DistinctPointComparer());

                          iR.irPoints = distinctIRList.ToList();
                          if (iR.irPoints.Count() > 3)
                          {



                              if (!iR.irPoints[0].STEquals(first))
                              {

                                  iR.irPoints.Insert(0, first);

                              }

                              if (!iR.irPoints[iR.irPoints.Count - 1].STEquals(first))
                              {

                                  iR.irPoints.Add(first);

                              }

                              iRList.Add(iR);
                          }
                      }
                      // The old list is emptied before the kept rings replace it, so any other
                      // reference to that list also sees it empty.
                      thisPolygon.irRingList.Clear();
                      thisPolygon.irRingList = iRList;
                  }


            }



            return newPolygonList;

        }

        /// <summary>
        /// Builds one Polygon per sub-geometry, indexed from 1 as STGeometryN needs, treating each
        /// part as a polygon with an exterior ring and holes, all snapped to the grid for level.
        /// </summary>
        public static List<Polygon> GetPolygons(Microsoft.SqlServer.Types.SqlGeometry geom, int level)
        {
            List<Polygon> returnPolygons = new List<Polygon>();
            for (int g = 1; g <= geom.STNumGeometries(); g++)
            {
                Polygon tempPolygon = new Polygon();
                Microsoft.SqlServer.Types.SqlGeometry individualGeom = geom.STGeometryN(g);
                tempPolygon.polyPoints = GetPolyPoints(individualGeom, level, true);
                tempPolygon.irRingList = GetInteriorRings(individualGeom, level);
                returnPolygons.Add(tempPolygon);
            }
            return returnPolygons;
        }

        /// <summary>
        /// With isExterior true the polygon's exterior ring is read; otherwise the geometry passed
        /// in is taken as the ring itself.
        /// </summary>
        public static List<Microsoft.SqlServer.Types.SqlGeometry> GetPolyPoints(Microsoft.SqlServer.Types.SqlGeometry individualGeom, int level, bool isExterior)
        {
            Microsoft.SqlServer.Types.SqlGeometry geometryPart;
            if (isExterior)
            {
                geometryPart = individualGeom.STExteriorRing();
            }
            else
            {
                geometryPart = individualGeom;
            }
            List<Microsoft.SqlServer.Types.SqlGeometry> returnPolyPoints = new List<Microsoft.SqlServer.Types.SqlGeometry>();
            for (int p = 1; p <= geometryPart.STNumPoints(); p++)
            {
                Microsoft.SqlServer.Types.SqlGeometry curPoint = geometryPart.STPointN(p);
                double curLng = double.Parse(curPoint.STX.ToString());
                // The grid step halves for each level above 7 and doubles for each level below: at
                // level 7 the longitude step is .01098632, and at level 8 it is .00549316.
                double incrementLng = .01098632 / Math.Pow(2, (level - 7));
                // The magnitude is divided by the step and rounded to a whole count; a longitude
                // of -73.5 at level 7 gives 6690 steps, so about 73.49848.
                double remainderLng = Convert.ToInt32(Math.Abs(curLng) / incrementLng) * incrementLng;
                double curLat = double.Parse(curPoint.STY.ToString());
                double incrementLat = .009698274 / Math.Pow(2, (level - 7));
                double remainderLat = Convert.ToInt32(Math.Abs(curLat) / incrementLat) * incrementLat;
                // The WKT puts a minus sign before the longitude magnitude, so every output
                // longitude is negative whatever the input sign, and latitude keeps only its
                // magnitude; invariant culture keeps the decimal separator a period.
                System.Data.SqlTypes.SqlChars pointInText = new System.Data.SqlTypes.SqlChars("POINT(-" + remainderLng.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + remainderLat.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");
                Microsoft.SqlServer.Types.SqlGeometry tempPoint = Microsoft.SqlServer.Types.SqlGeometry.STPointFromText(pointInText, 4326);
                returnPolyPoints.Add(tempPoint);
            }
            return returnPolyPoints;
        }

        /// <summary>
        /// Returns one interiorRing per hole of the polygon, in order, each snapped to the level
        /// grid; a polygon without holes gives an empty list.
        /// </summary>
        public static List<interiorRing> GetInteriorRings(Microsoft.SqlServer.Types.SqlGeometry individualGeom, int level)
        {
            System.Data.SqlTypes.SqlInt32 numInteriorRings = individualGeom.STNumInteriorRing();
            List<interiorRing> returnIR = new List<interiorRing>();
            if (numInteriorRings >= 1)
            {
                for (int ir = 1; ir <= numInteriorRings; ir++)
                {
                    interiorRing tempIR = new interiorRing();
                    // isExterior is false because the interior ring itself is passed, so
                    // GetPolyPoints reads its points directly.
                    tempIR.irPoints = GetPolyPoints(individualGeom.STInteriorRingN(ir), level, false);
                    returnIR.Add(tempIR);
                }
            }
            return returnIR;
        }


    }

}
