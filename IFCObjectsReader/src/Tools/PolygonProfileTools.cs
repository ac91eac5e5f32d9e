/*
 * Cleans up and normalises 2D polygon profiles held as parallel lists of points, chamfer values
 * and sometimes circle end points, where index i in each list belongs to the same vertex. Most
 * methods take the lists by ref and either edit them in place or, in
 * AddPointsBetweenChamferPoints, assign new lists, so each removal or insertion must hit the same
 * index in every list. Arc detection runs CalculateCenterPoints over every run of three
 * consecutive points, then RecognizeArcs turns runs sharing a circumcenter into start, center and
 * end entries. The center entry's chamfer holds the signed radius scaled by lengthFactor. Other
 * helpers move the start point, reverse direction, test winding, drop redundant points and measure
 * extents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IFCObjectsReader.Data;
using Tekla.Structures.Geometry3d;

namespace IFCObjectsReader.Tools
{
    public sealed class PolygonProfileTools
    {
        /// <summary>
        /// Compared against a squared segment length in SegmentLengthsAreEqual, so segments longer
        /// than 200 polygon units, before lengthFactor scaling, are never treated as arc segments.
        /// </summary>
        private const double MaxSegmentLength = 200;
        private const double MaxSegmentAngleDiff = 0.5235987755982989; // 30°
        /// <summary>
        /// Used both as the allowed difference between squared segment lengths and as the largest
        /// chamfer magnitude still counted as no chamfer in DeletePointsOnSameLine.
        /// </summary>
        private const double SegmentTolerance = 0.001;
        /// <summary>
        /// Chamfered vertices are left out before the winding test. With two or fewer unchamfered
        /// points, Polygon2DIsClockwise returns false, so the result is AntiClockwise. The chamfers
        /// list must be at least as long as the points list.
        /// </summary>
        public static PolygonPointsDirection GetProfileDirection(List<Point> polygonPoints, List<double> chamfers)
        {
            List<Point> sameLocationPoints = new List<Point>();

            //Take all points with same location with no additional chamfer
            for (int i = 0; i < polygonPoints.Count; i++)
            {
                if (Math.Abs(chamfers[i]) < Tools.TOLERANCE)
                {
                    sameLocationPoints.Add(polygonPoints[i]);
                }
            }

            if (!Polygon2DIsClockwise(sameLocationPoints))
            {
                return PolygonPointsDirection.AntiClockwise;
            }
            else
            {
                return PolygonPointsDirection.Clockwise;
            }
        }

        /// <summary>
        /// GetProfileDirection returns only Clockwise or AntiClockwise; Unknown is not produced by
        /// this class.
        /// </summary>
        public enum PolygonPointsDirection
        {
            Clockwise,
            AntiClockwise,
            Unknown
        }

        /// <summary> Change polygon points order to opposite direction and leave start point unchanged </summary>
        public static void ChangeDirection(ref List<Point> polygonPoints, ref List<double> chamfers)
        {
            // Both lists must be the same length, or neither is touched, so the vertex-to-chamfer
            // pairing survives the reorder.
            if (polygonPoints == null || chamfers == null || polygonPoints.Count != chamfers.Count)
            {
                return;
            }

            if (polygonPoints == null || polygonPoints.Count < 2 || chamfers == null || chamfers.Count < 2)
            {
                return;
            }

            //Polygon points sorted counter clockwise (start point always bottom left)
            //to sort clock wise leave first one to same place, 
            //and sort all others starting from last one
            chamfers.Reverse(1, chamfers.Count - 1);
            // Example: [A, B, C, D] becomes [A, D, C, B]; the same reversal on both lists keeps
            // each chamfer with its point.
            polygonPoints.Reverse(1, polygonPoints.Count - 1);
        }

        /// <summary> This function returns true for clockwise ordered points </summary>
        public static bool Polygon2DIsClockwise(List<Point> polygonPoints)
        {
            // Fewer than three points have no defined winding and count as not clockwise.
            if (polygonPoints.Count <= 2)
            {
                return false;
            }
            int i;
            double sum = 0.0;
            // Each pass adds the turn at vertex i + 1, the change in heading from edge i→i+1 to
            // edge i+1→i+2. After the loop, i is Count - 2, so the next step adds the turn at the
            // last vertex, using the closing edge back to point 0.
            for (i = 0; i < polygonPoints.Count - 2; i++)
            {
                double angle = Math.Atan2(
                        polygonPoints[i + 2].Y - polygonPoints[i + 1].Y,
                        polygonPoints[i + 2].X - polygonPoints[i + 1].X)
                       - Math.Atan2(
                        polygonPoints[i + 1].Y - polygonPoints[i].Y,
                        polygonPoints[i + 1].X - polygonPoints[i].X);
                // Wraps the heading difference into (-π, π] so a small left turn that crosses the
                // atan2 branch cut does not read as nearly a full turn.
                if (angle <= -Math.PI)
                {
                    angle += (Math.PI * 2);
                }
                else if (angle > Math.PI)
                {
                    angle -= (Math.PI * 2);
                }
                sum += angle;
            }
            // Example, square (0,0),(1,0),(1,1),(0,1): the loop adds π/2 at vertices 1 and 2. Here
            // the closing edge heading is -π/2 and the previous heading is π, giving -3π/2, which
            // wraps to π/2. The sum is 3π/2, so the result is false.
            double angle2 = Math.Atan2(
                        polygonPoints[0].Y - polygonPoints[i + 1].Y,
                        polygonPoints[0].X - polygonPoints[i + 1].X)
                       - Math.Atan2(
                        polygonPoints[i + 1].Y - polygonPoints[i].Y,
                        polygonPoints[i + 1].X - polygonPoints[i].X);
            if (angle2 <= -Math.PI)
            {
                angle2 += (Math.PI * 2);
            }
            else if (angle2 > Math.PI)
            {
                angle2 -= (Math.PI * 2);
            }
            sum += angle2;
            // Right turns are negative, so a non-positive total is read as clockwise. A total of
            // exactly zero also returns true.
            return (sum <= 0.0);
        }

        /// <summary> Remove start point if it's duplicate</summary>
        public static void RemoveDuplicateStartPoint(
            ref List<Point> polygonPoints,
            ref List<double> chamfers,
            ref List<Point> circleEndPoints)
        {
            // All three lists must match in length, because a trailing duplicate is removed from
            // each of them together.
            if (polygonPoints == null || chamfers == null || polygonPoints.Count != chamfers.Count
                || circleEndPoints == null || polygonPoints.Count != circleEndPoints.Count)
            {
                return;
            }

            if (polygonPoints == null || polygonPoints.Count <= 2)
            {
                return;
            }

            Point start = polygonPoints[0];
            Point last = polygonPoints[polygonPoints.Count - 1];

            // Only X and Y are compared, so a closing point differing only in Z is still removed.
            // At most one trailing point is dropped per call.
            if (Math.Abs(start.X - last.X) < Tools.TOLERANCE &&
                Math.Abs(start.Y - last.Y) < Tools.TOLERANCE)
            {
                polygonPoints.RemoveAt(polygonPoints.Count - 1);
                chamfers.RemoveAt(chamfers.Count - 1);
                circleEndPoints.RemoveAt(circleEndPoints.Count - 1);
            }
        }

        /// <summary> Remove points between short distance and points that doesn't have chamfers </summary>
        public static void RemoveCloselyLocatedPoints(
            double lengthFactor,
            ref List<Point> polygonPoints,
            ref List<double> chamfers,
            ref List<Point> circleEndPoints)
        {
            // A point is removed when its distance to the next point, scaled by lengthFactor, is
            // within Tools.TOLERANCE of 0.2 or less. The last point is compared with point 0.
            if (polygonPoints == null || chamfers == null || polygonPoints.Count != chamfers.Count
                || circleEndPoints == null || polygonPoints.Count != circleEndPoints.Count)
            {
                return;
            }

            double minDistanceInMm = 0.2;

            for (int i = 0; i < polygonPoints.Count; i++)
            {
                int nextIndex = i + 1;
                if (nextIndex == polygonPoints.Count)
                {
                    nextIndex = 0;
                    if (i == nextIndex)
                    {
                        break;
                    }
                }

                // Example: with lengthFactor 1000, points 0.0001 apart give 0.1, which is under
                // 0.2, so one of them goes.
                double currentDistanceInMm = Math.Abs(Distance.PointToPoint(polygonPoints[nextIndex], polygonPoints[i]) * lengthFactor);
                // The point without a chamfer is the one dropped, so that a chamfered corner
                // survives.
                if (currentDistanceInMm - minDistanceInMm <= Tools.TOLERANCE)
                {
                    if (Math.Abs(chamfers[nextIndex]) < Tools.TOLERANCE)
                    {
                        // The next index is removed without stepping back; i advances, so the
                        // point that moves into that slot is not compared with point i.
                        polygonPoints.RemoveAt(nextIndex);
                        chamfers.RemoveAt(nextIndex);
                        circleEndPoints.RemoveAt(nextIndex);
                    }
                    else
                    {
                        // When the next point carries a chamfer, the current point is removed
                        // instead. i is stepped back so the point that shifts into slot i is
                        // compared with its new neighbour.
                        polygonPoints.RemoveAt(i);
                        chamfers.RemoveAt(i);
                        circleEndPoints.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Move start point to bottom left. Don't call this before ConvertArcPointsToChamferPoint().
        /// </summary>
        public static void SetStartPointToBottomLeftmost(ref List<Point> polygonPoints, ref List<double> chamfers)
        {
            List<Point> sortedPoints = new List<Point>();
            List<double> sortedChamfers = new List<double>();

            if (polygonPoints == null || chamfers == null || polygonPoints.Count != chamfers.Count)
            {
                return;
            }

            if (polygonPoints == null || polygonPoints.Count <= 0)
            {
                return;
            }

            // The lists are rotated rather than sorted: cyclic order is kept and only the starting
            // vertex changes.
            int startIndex = GetMinPointIdx(polygonPoints, chamfers);

            for (int i = startIndex; i < polygonPoints.Count; i++)
            {
                sortedPoints.Add(polygonPoints[i]);
                sortedChamfers.Add(chamfers[i]);
            }

            for (int i = 0; i < startIndex; i++)
            {
                sortedPoints.Add(polygonPoints[i]);
                sortedChamfers.Add(chamfers[i]);
            }

            // Clear and AddRange refill the caller's list objects instead of assigning new ones,
            // so other references to these lists see the rotation too.
            polygonPoints.Clear();
            polygonPoints.AddRange(sortedPoints);

            chamfers.Clear();
            chamfers.AddRange(sortedChamfers);
        }

        /// <summary>
        /// Produces rotated copies starting at the first point whose outgoing edge is at least 10
        /// after scaling. IFC points are copied as new Points multiplied by lengthFactor, while TS
        /// points and chamfers are copied as they are. On mismatched or null point lists, all three
        /// outputs are empty.
        /// </summary>
        public static void SetNextValidStartPoint(
            IfcObjectGeometryData objectGeometryData,
            double lengthFactor,
            out List<Point> sortedIfcPoints,
            out List<Point> sortedTsPoints,
            out List<double> sortedIfcChamfers)
        {
            sortedIfcPoints = new List<Point>();
            sortedTsPoints = new List<Point>();
            sortedIfcChamfers = new List<double>();

            if (objectGeometryData.PolygonPointsIfc == null || objectGeometryData.PolygonPointsTS == null
                || objectGeometryData.PolygonPointsIfc.Count != objectGeometryData.PolygonPointsTS.Count)
            {
                return;
            }

            // PolygonChamfers is indexed with the same indices, so it must be at least as long as
            // PolygonPointsIfc.
            int startIndex = GetStartPointIndex(objectGeometryData.PolygonPointsIfc, lengthFactor);

            for (int i = startIndex; i < objectGeometryData.PolygonPointsIfc.Count; i++)
            {
                sortedIfcPoints.Add(new Point(
                    objectGeometryData.PolygonPointsIfc[i].X * lengthFactor,
                    objectGeometryData.PolygonPointsIfc[i].Y * lengthFactor,
                    objectGeometryData.PolygonPointsIfc[i].Z * lengthFactor));
                sortedTsPoints.Add(objectGeometryData.PolygonPointsTS[i]);
                sortedIfcChamfers.Add(objectGeometryData.PolygonChamfers[i]);
            }

            for (int i = 0; i < startIndex; i++)
            {
                sortedIfcPoints.Add(new Point(
                    objectGeometryData.PolygonPointsIfc[i].X * lengthFactor,
                    objectGeometryData.PolygonPointsIfc[i].Y * lengthFactor,
                    objectGeometryData.PolygonPointsIfc[i].Z * lengthFactor));
                sortedTsPoints.Add(objectGeometryData.PolygonPointsTS[i]);
                sortedIfcChamfers.Add(objectGeometryData.PolygonChamfers[i]);
            }
        }

        /// <summary> Convert profile points data that follows arc to profile chamfer data. Profile points and chamfers must be in Tekla's coordinate system </summary>
        public static void ConvertArcPointsToChamferPoint(double lengthFactor, ref List<Point> polygonPoints, ref List<double> chamfers)
        {
            // Arc recognition needs at least five points. Any failure leaves both lists untouched.
            if (polygonPoints == null || polygonPoints.Count < 5 || chamfers == null || polygonPoints.Count != chamfers.Count)
            {
                return;
            }

            // A profile that already has any non-zero chamfer is left as it is, so existing
            // chamfer data is never reinterpreted.
            if (ProfileHasChamferValues(chamfers))
            {
                return;
            }

            List<Point> newPoints = new List<Point>();
            List<double> newChamfers = new List<double>();

            try
            {
                // The lists are only replaced when RecognizeArcs returns true. Exceptions thrown
                // while recognising arcs are caught, leaving the input unchanged.
                if (RecognizeArcs(lengthFactor, polygonPoints, chamfers, ref newPoints, ref newChamfers))
                {
                    polygonPoints.Clear();
                    chamfers.Clear();
                    polygonPoints.AddRange(newPoints);
                    chamfers.AddRange(newChamfers);
                }
            }
            catch (Exception e) { e.ToString(); }
        }

        /// <summary>
        /// Writes the scaled bounding-box width and height rounded to three decimals. A null list
        /// leaves both outputs as they were.
        /// </summary>
        public static void GetMaxXandY(List<Point> polygonPoints, double lengthFactor, ref double dimensionX, ref double dimensionY)
        {
            if (polygonPoints == null)
            {
                return;
            }

            // These starting values act as bounds. For an empty list no point updates them, and
            // both outputs become -200000 × lengthFactor.
            double minX = 100000;
            double maxX = -100000;
            double minY = 100000;
            double maxY = -100000;

            foreach (Point point in polygonPoints)
            {
                if (point.X < minX)
                {
                    minX = point.X;
                }
                if (point.Y < minY)
                {
                    minY = point.Y;
                }
                if (point.X > maxX)
                {
                    maxX = point.X;
                }
                if (point.Y > maxY)
                {
                    maxY = point.Y;
                }
            }

            dimensionX = (maxX - minX) * lengthFactor;
            dimensionY = (maxY - minY) * lengthFactor;

            dimensionX = Math.Round(dimensionX, 3);
            dimensionY = Math.Round(dimensionY, 3);
        }

        /// <summary>
        /// xdir is the unnormalised vector from point 0 to point 1, and ydir is the extrusion
        /// crossed with it. The method returns true whenever there are at least two points and an
        /// extrusion.
        /// </summary>
        public static bool GetXandYdirections(List<Point> polygonPoints, Vector extrusion, ref Vector xdir, ref Vector ydir)
        {
            if (polygonPoints == null || polygonPoints.Count <= 1 || extrusion == null)
            {
                return false;
            }

            xdir = new Vector();

            //  Bottom edge direction vector from 1st point and 2nd point.
            Point basePoint = polygonPoints[0];
            Point point = polygonPoints[1];

            if (basePoint != null && point != null)
            {
                // If either of the first two points is null, xdir stays a zero vector and ydir is
                // zero as well.
                xdir = new Vector(point.X - basePoint.X, point.Y - basePoint.Y, point.Z - basePoint.Z);
            }

            // ydir is assigned here even though it is a ref parameter, so the caller's incoming
            // value is always replaced.
            ydir = extrusion.Cross(xdir);

            return true;
        }

        /// <summary> Delete unnecessary points that are on the same line and have no chamfers </summary>
        public static void DeletePointsOnSameLine(ref List<Point> polygonPoints, ref List<double> chamfers)
        {
            // Needs at least four points so that removing a middle point cannot leave a degenerate
            // profile.
            if (polygonPoints == null || chamfers == null || polygonPoints.Count != chamfers.Count || polygonPoints.Count < 4)
            {
                return;
            }

            // The loop bound is re-read after each removal. Triples that wrap past the last point
            // to point 0 are not tested.
            for (int profilePointIndex = 0; profilePointIndex < polygonPoints.Count - 2; profilePointIndex++)
            {
                if (Math.Abs(chamfers[profilePointIndex]) > SegmentTolerance || Math.Abs(chamfers[profilePointIndex + 1]) > SegmentTolerance || Math.Abs(chamfers[profilePointIndex + 2]) > SegmentTolerance)
                {
                    continue;
                }
                Vector firstSegmentVector = new Vector(polygonPoints[profilePointIndex + 1] - polygonPoints[profilePointIndex]);
                Vector secondSegmentVector = new Vector(polygonPoints[profilePointIndex + 2] - polygonPoints[profilePointIndex + 1]);

                Vector cross = firstSegmentVector.Cross(secondSegmentVector);
                // A zero cross product means the two segments are parallel, e.g.
                // (0,0),(1,0),(3,0), so the middle point is removed. Components are compared
                // unnormalised against Tools.TOLERANCE, so the test is stricter for longer
                // segments. After a removal the index still advances, so the triple now starting
                // here is not retested in this pass.
                if (IsZeroVector(cross))
                {
                    polygonPoints.RemoveAt(profilePointIndex + 1);
                    chamfers.RemoveAt(profilePointIndex + 1);
                }
            }
        }

        /// <summary>
        /// Between two consecutive chamfered vertices, including the pair made by the last and
        /// first vertices, a plain vertex with chamfer 0 is inserted after the first of them.
        /// circleEndPoints is indexed by i without a length check, so it must be at least as long
        /// as polygonPoints.
        /// </summary>
        internal static void AddPointsBetweenChamferPoints(
            ref List<Point> polygonPoints,
            ref List<double> chamfers,
            List<Point> circleEndPoints,
            double lengthFactor)
        {
            if (polygonPoints == null || chamfers == null || polygonPoints.Count != chamfers.Count
                || polygonPoints.Count < 4)
            {
                return;
            }

            List<double> resultChamfers = new List<double>();
            List<Point> resultPoints = new List<Point>();

            for (int i = 0; i < chamfers.Count; i++)
            {
                bool firstChamferAfterLastPoint = false;
                bool firstChamferAndLastPoint = false;

                // Chamfers are tested for exact non-zero here, unlike the tolerance checks
                // elsewhere in this class.
                if (i < chamfers.Count - 1)
                {
                    if (chamfers[i] != 0 && chamfers[i + 1] != 0)
                    {
                        firstChamferAfterLastPoint = true;
                    }
                }
                else
                {
                    if (chamfers[i] != 0 && chamfers[0] != 0)
                    {
                        firstChamferAndLastPoint = true;
                    }
                }

                resultChamfers.Add(chamfers[i]);
                resultPoints.Add(polygonPoints[i]);
                // For the last vertex the neighbour is point 0, so the inserted point lies on the
                // closing edge.
                int j = firstChamferAndLastPoint ? 0 : i + 1;

                if (firstChamferAfterLastPoint || firstChamferAndLastPoint)
                {
                    // A stored circle end point is preferred, unless an equal point is already in
                    // the result.
                    if (circleEndPoints[i] != null && !resultPoints.Contains(circleEndPoints[i]))
                    {
                        resultPoints.Add(circleEndPoints[i]);
                        resultChamfers.Add(0);
                    }
                    else
                    {
                        Vector normalVector = new Vector(polygonPoints[j] - polygonPoints[i]);
                        normalVector.Normalize();

                        // Otherwise the new point lies on the edge toward j, at |chamfer| /
                        // lengthFactor from vertex i. Example: vertex (0,0), next (10,0), chamfer
                        // 2, lengthFactor 1 gives (2,0).
                        resultPoints.Add(polygonPoints[i] + normalVector * Math.Abs(chamfers[i] / lengthFactor));
                        resultChamfers.Add(0);
                    }
                }
            }

            // New lists are assigned to the ref parameters only when something was inserted. The
            // caller's original list objects are not modified.
            if (chamfers.Count != resultChamfers.Count)
            {
                chamfers = resultChamfers;
                polygonPoints = resultPoints;
            }
        }

        /// <summary>
        /// Returns the index of the first vertex whose edge to the next vertex, wrapping at the
        /// end, is at least 10 after scaling. If no edge qualifies, or the list is null, it returns
        /// 0.
        /// </summary>
        private static int GetStartPointIndex(List<Point> points, double lengthFactor)
        {
            if (points == null)
            {
                return 0;
            }

            //Find first point that is between at least 1 cm separated points
            for (int i = 0; i < points.Count; i++)
            {
                int nextIndex = i == points.Count - 1 ? 0 : i + 1;
                if (Tools.CalculateDistance(points[i], points[nextIndex]) * lengthFactor >= 10)
                {
                    return i;
                }
            }

            return 0;
        }
        /// <summary>
        /// Only unchamfered points can win, but the running minimum starts from point 0 even when
        /// point 0 is chamfered.
        /// </summary>
        private static int GetMinPointIdx(List<Point> polygonPoints, List<double> chamfers)
        {
            int minIdx = 0;
            if (polygonPoints == null || polygonPoints.Count <= 0)
            {
                return minIdx;
            }
            double minX = polygonPoints[0].X;
            double minY = polygonPoints[0].Y;

            for (int i = 0; i < polygonPoints.Count; i++)
            {
                if (Math.Abs(chamfers[i]) < Tools.TOLERANCE)
                {
                    // A candidate replaces the current best only if it is not right of it and not
                    // above it, within tolerance. Example: best (5,0) and candidate (0,5) leaves
                    // index 0, because Y is higher. The result therefore depends on point order,
                    // and later equal points win ties.
                    if (polygonPoints[i].X - minX <= Tools.TOLERANCE &&
                        polygonPoints[i].Y - minY <= Tools.TOLERANCE)
                    {
                        minX = polygonPoints[i].X;
                        minY = polygonPoints[i].Y;
                        minIdx = i;
                    }
                }
            }
            return minIdx;
        }
        /// <summary>
        /// Compares squared lengths, so no square roots are needed. Only segment1 is checked
        /// against maxLength, which the caller also gives as a length and which is squared here.
        /// </summary>
        private static bool SegmentLengthsAreEqual(Vector segment1, Vector segment2, double segmentTolerance, double maxLength)
        {
            double squaredDist1 = segment1.X * segment1.X + segment1.Y * segment1.Y + segment1.Z * segment1.Z;
            double squaredDist2 = segment2.X * segment2.X + segment2.Y * segment2.Y + segment2.Z * segment2.Z;
            double maxLengthSquared = maxLength * maxLength;
            // Example: lengths 10 and 10.00004 have squares 100 and 100.0008. The difference
            // 0.0008 is under 0.001, so they count as equal.
            return Math.Abs(squaredDist2 - squaredDist1) < segmentTolerance && squaredDist1 <= maxLengthSquared;
        }
        /// <summary>
        /// A triple counts as part of an arc when it has a circumcenter, its two segments are equal
        /// in length within tolerance and not longer than 200, and the turn between them is at most
        /// MaxSegmentAngleDiff.
        /// </summary>
        private static void CalculateCenterPointsForArcSegment(
            Point p0, Point p1, Point p2,
            List<Point> centerPoints, int currentIndex)
        {
            Point centerPointc = GetCenterPoint(p0, p1, p2);
            Vector segment1 = new Vector(p1 - p0);
            Vector segment2 = new Vector(p2 - p1);

            if (centerPointc == null ||
                !SegmentLengthsAreEqual(segment1, segment2, SegmentTolerance, MaxSegmentLength) ||
                segment1.GetAngleBetween(segment2) > MaxSegmentAngleDiff)
            {
                return;
            }

            // The center is stored on all three indices of the triple. A later overlapping triple
            // overwrites earlier entries, so the stored value comes from the last accepted triple
            // covering that index.
            centerPoints[currentIndex] = centerPointc;

            // The index guards stop the two wrap-around triples from writing past the list end.
            // For this reason those triples set only the slots of their own earlier points.
            if (currentIndex < centerPoints.Count - 1)
            {
                centerPoints[currentIndex + 1] = centerPointc;
            }

            if (currentIndex < centerPoints.Count - 2)
            {
                centerPoints[currentIndex + 2] = centerPointc;
            }
        }
        /// <summary>
        /// centerPoints is pre-filled with nulls so that triples can write by index.
        /// </summary>
        private static bool CalculateCenterPoints(List<Point> polygonPoints, out List<Point> centerPoints)
        {
            centerPoints = new List<Point>();
            int currentIndex = 0;

            if (polygonPoints == null || polygonPoints.Count < 3)
            {
                return false;
            }

            for (int i = 0; i < polygonPoints.Count; i++)
            {
                centerPoints.Add(null);
            }

            for (; currentIndex < polygonPoints.Count - 2; currentIndex++)
            {
                CalculateCenterPointsForArcSegment(polygonPoints[currentIndex], polygonPoints[currentIndex + 1], polygonPoints[currentIndex + 2], centerPoints, currentIndex);
            }

            // Triple (n-2, n-1, 0), which closes the polygon.
            CalculateCenterPointsForArcSegment(polygonPoints[currentIndex], polygonPoints[currentIndex + 1], polygonPoints.First(), centerPoints, currentIndex);
            currentIndex++;
            // Triple (n-1, 0, 1), which covers the turn at the start vertex.
            CalculateCenterPointsForArcSegment(polygonPoints[currentIndex], polygonPoints.First(), polygonPoints[1], centerPoints, currentIndex);

            // True only if every point received a center from at least one accepted triple.
            foreach (Point centerPoint in centerPoints)
            {
                if (centerPoint == null)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// The radius is the distance from the center to firstPoint.
        /// </summary>
        private static double GetRadius(Point centerpoint, Point firstPoint, Point lastPoint)
        {
            return Distance.PointToPoint(centerpoint, firstPoint);
        }
        /// <summary>
        /// Returns true for empty and one-element lists. RecognizeArcs uses it to detect that every
        /// point shares one circle.
        /// </summary>
        private static bool AllPointsAreSame(List<Point> points)
        {
            for (int i = 0; i < points.Count - 1; i++)
            {
                if (!Tools.IsSamePoint(points[i], points[i + 1]))
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Output entries are rebuilt in order. Plain points are copied with their chamfer, and
        /// each arc run becomes its first point, the arc center, and its last point. The center
        /// carries the radius scaled by lengthFactor, rounded to one decimal and signed by
        /// GetRadiusSign.
        /// </summary>
        private static bool RecognizeArcs(double lengthFactor, List<Point> polygonPoints, List<double> chamfers
            , ref List<Point> newPoints, ref List<double> newChamfers)
        {
            int currentIndex = 0;
            if (polygonPoints == null || chamfers == null || newPoints == null || newChamfers == null || polygonPoints.Count != chamfers.Count)
            {
                return false;
            }

            if (polygonPoints.Count <= 3)
            {
                return false;
            }

            List<Point> centerPoints = new List<Point>();

            if (!CalculateCenterPoints(polygonPoints, out centerPoints))
            {
                return false;
            }

            // When the first and last points share a center, one arc runs across the end of the
            // list back to index 0 and is handled in two parts.
            bool first_and_last_points_formed_arc = centerPoints.First() != null && Tools.IsSamePoint(centerPoints.First(), centerPoints.Last());

            //Check if there is no arcs in profile
            if (AllPointsAreSame(centerPoints))
            {
                return false;
            }

            int lastArcIndex = -1;

            // The leading part of the wrapping arc is written first: the center with an unscaled,
            // unsigned radius, followed by the last point of the leading run. The closing part
            // later replaces newChamfers[0].
            if (first_and_last_points_formed_arc)
            {
                double radius =
                    GetRadius(centerPoints.First(), polygonPoints.Last(), polygonPoints.First());
                int lastPointIndex =
                    GetLastArcPointIndex(polygonPoints, centerPoints, currentIndex, lengthFactor);

                newPoints.Add(centerPoints.First());
                newChamfers.Add(radius);
                newPoints.Add(polygonPoints[lastPointIndex]);
                newChamfers.Add(chamfers[lastPointIndex]);

                currentIndex = lastPointIndex + 1;
                lastArcIndex = lastPointIndex;
            }

            // currentIndex jumps past each arc's last point, so no point is written twice.
            while (currentIndex < polygonPoints.Count)
            {
                Point arcCenterpoint = centerPoints[currentIndex];

                //Not arc, just add the point and chamfer values 
                if (arcCenterpoint == null)
                {
                    newPoints.Add(polygonPoints[currentIndex]);
                    newChamfers.Add(chamfers[currentIndex]);
                    currentIndex++;
                }
                //If arc's first two arc points and center points are same
                else if (currentIndex < polygonPoints.Count - 1 ?
                    Tools.IsSamePoint(centerPoints[currentIndex], centerPoints[currentIndex + 1]) : Tools.IsSamePoint(centerPoints[currentIndex], centerPoints.First()))
                {
                    // At the last index this branch is only reached when the wrapping arc was
                    // found. In that case the radius is reused from newChamfers[0] and the arc
                    // ends at lastArcIndex.
                    double radius = currentIndex < polygonPoints.Count - 1 ?
                        GetRadius(arcCenterpoint, polygonPoints[currentIndex], polygonPoints[currentIndex + 1]) : newChamfers.First();
                    int firstPointIndex = currentIndex;
                    int lastPointIndex = (currentIndex < polygonPoints.Count - 1) ?
                        GetLastArcPointIndex(polygonPoints, centerPoints, currentIndex, lengthFactor) : lastArcIndex;
                    radius *= GetRadiusSign(arcCenterpoint, firstPointIndex, lastPointIndex, polygonPoints);
                    // An arc from the first point to the last covers the whole profile, and the
                    // lists are left unchanged.
                    if (currentIndex == 0 && lastPointIndex == polygonPoints.Count - 1)
                    {
                        return false;
                    }
                    //If arc ends only to first point, set it's chamfer to first points chamfer position
                    if (currentIndex == polygonPoints.Count - 1 && first_and_last_points_formed_arc)
                    {
                        // The last point alone starts the wrapping arc. Because the output is
                        // cyclic, it is followed by the center and end point written at the front,
                        // forming the start-center-end triple, so only the center's radius needs
                        // setting.
                        newPoints.Add(polygonPoints[firstPointIndex]);
                        newChamfers.Add(chamfers[firstPointIndex]);
                        newChamfers[0] = Math.Round(radius * lengthFactor, 1);
                        return true;
                    }
                    else
                    {
                        // Start point, center and end point are added together, keeping points and
                        // chamfers at equal length.
                        newPoints.Add(polygonPoints[firstPointIndex]);
                        newPoints.Add(centerPoints[firstPointIndex]);
                        newPoints.Add(polygonPoints[lastPointIndex]);

                        newChamfers.Add(chamfers[firstPointIndex]);
                        newChamfers.Add(Math.Round(radius * lengthFactor, 1));
                        newChamfers.Add(chamfers[lastPointIndex]);

                        // A closing arc that runs to the last point ends the arc written first, so
                        // that one takes the same rounded radius.
                        if (lastPointIndex == polygonPoints.Count - 1 && first_and_last_points_formed_arc)
                        {
                            newChamfers[0] = newChamfers[newChamfers.Count - 2];
                        }

                        currentIndex = lastPointIndex + 1;
                    }
                }
                else
                {
                    // A point whose center differs from the next point's center is not copied to
                    // the output.
                    currentIndex++;
                }
            }

            return true;
        }
        /// <summary>
        /// Returns -1 when the arc from start through mid to end spans more than half a circle, and
        /// 1 when it spans less. The angles are measured at the center.
        /// </summary>
        private static int GetRadiusSign(
            Point centerPoint,
            int arcStartPointIndex, int arcEndPointIndex,
            List<Point> polygonPointsPoints)
        {
            // Example: start 0, end 5 gives 2.5, which rounds to even, so mid is 2. For a wrapped
            // range, where start is at or after end, point 0 is used as the mid point.
            int arcMidPointIndex = arcStartPointIndex < arcEndPointIndex ?
                (int)Math.Round((arcEndPointIndex - arcStartPointIndex) / 2.0 + arcStartPointIndex, MidpointRounding.ToEven) : 0;

            Vector localStart = new Vector(polygonPointsPoints[arcStartPointIndex] - centerPoint);
            Vector localMid = new Vector(polygonPointsPoints[arcMidPointIndex] - centerPoint);
            Vector localEnd = new Vector(polygonPointsPoints[arcEndPointIndex] - centerPoint);

            localStart.Normalize();
            localMid.Normalize();
            localEnd.Normalize();

            // Each angle is acos of the dot product divided by the XY lengths, so each lies in [0,
            // π]. Their sum reaches π or more only when the arc covers at least a half circle.
            double angleStartToMid =
              Math.Acos(
            Vector.Dot(localStart, localMid) / (Math.Sqrt(Math.Pow(localStart.X, 2) + Math.Pow(localStart.Y, 2)) * Math.Sqrt(Math.Pow(localMid.X, 2) + Math.Pow(localMid.Y, 2))));
            var angleMidToEnd =
              Math.Acos(
            Vector.Dot(localMid, localEnd) / (Math.Sqrt(Math.Pow(localMid.X, 2) + Math.Pow(localMid.Y, 2)) * Math.Sqrt(Math.Pow(localEnd.X, 2) + Math.Pow(localEnd.Y, 2))));

            var totalAngle = angleStartToMid + angleMidToEnd;

            //If it's half circle check if it's clockwise or counterclockwise
            if (Math.Abs(totalAngle - Math.PI) < Tools.TOLERANCE)
            {
                // At exactly a half circle the two angles cannot show the side, so the sign is
                // taken from the Z of a cross product of the end vector with the start vector
                // rotated in the XY plane.
                Vector localMidRotatedCW = Vector.Cross(localStart, new Vector(0, 0, -1));
                localMidRotatedCW.Normalize();

                Vector localMidRotatedCW2 = Vector.Cross(localEnd, localMidRotatedCW);
                localMidRotatedCW2.Normalize();

                return localMidRotatedCW2.Z > 0.0 ? 1 : -1;
            }

            return totalAngle >= Math.PI ? -1 : 1;
        }
        /// <summary>
        /// Computes the circumcenter in the XY plane; Z of the result is always 0.
        /// </summary>
        private static Point GetCenterPoint(Point point1, Point point2, Point point3)
        {
            if (point1 == null || point2 == null || point3 == null)
            {
                return null;
            }

            Point center = new Point(0, 0, 0);
            double x1 = point1.X, y1 = point1.Y;
            double x2 = point2.X, y2 = point2.Y;
            double x3 = point3.X, y3 = point3.Y;

            // Solves the circle equation x² + y² + Fx + Gy + C = 0 through the three points. The
            // denominator is zero when the points are collinear, which gives an infinite or NaN
            // value.
            double valueG = ((x1 * x1 + y1 * y1 - x3 * x3 - y3 * y3) * (x1 - x2) + x1 * x2 * x2 + x1 * y2 * y2
                       - x1 * (x1 * x1 + y1 * y1) - x3 * x2 * x2 - x3 * y2 * y2 + x3 * (x1 * x1 + y1 * y1))
                        / ((y3 - y1) * (x1 - x2) - x1 * (y2 - y1) + x3 * (y2 - y1));

            double valueF = (x2 * x2 + y2 * y2 + valueG * (y2 - y1) - x1 * x1 - y1 * y1) / (x1 - x2);

            // Division by zero produces NaN or infinity rather than an exception, so these checks
            // are the only way a degenerate triple is rejected.
            if (double.IsNaN(valueF) || double.IsNaN(valueG) || double.IsInfinity(valueF) || double.IsInfinity(valueG))
            {
                return null;
            }

            // The center of x² + y² + Fx + Gy + C = 0 is (-F/2, -G/2).
            center.X = -valueF / 2;
            center.Y = -valueG / 2;
            return center;
        }
        /// <summary>
        /// Walks forward while neighbouring center points match and stops at the last index without
        /// wrapping. Example: centers [A, A, A, B, B] from index 0 give 2.
        /// </summary>
        private static int GetLastArcPointIndex(List<Point> polygonPoints, List<Point> centerPoints, int arcStartPointIndex, double lengthFactor)
        {
            if (polygonPoints == null || centerPoints == null)
            {
                return arcStartPointIndex;
            }

            int arcEndPointIndex;
            for (arcEndPointIndex = arcStartPointIndex; arcEndPointIndex < polygonPoints.Count - 1; arcEndPointIndex++)
            {
                if (!Tools.IsSamePoint(centerPoints[arcEndPointIndex], centerPoints[arcEndPointIndex + 1]))
                {
                    return arcEndPointIndex;
                }
            }
            return arcEndPointIndex;
        }
        /// <summary>
        /// A null list counts as having no chamfers.
        /// </summary>
        private static bool ProfileHasChamferValues(List<double> chamfers)
        {
            if (chamfers == null)
            {
                return false;
            }

            return chamfers.Any(chamfer => Math.Abs(chamfer) > Tools.TOLERANCE);
        }
        //Test using vector info.
        private static bool IsZeroVector(Vector vector)
        {
            // Each component is compared separately, so a vector counts as zero only when X, Y and
            // Z are all within tolerance.
            if (Math.Abs(vector.X) < Tools.TOLERANCE && Math.Abs(vector.Y) < Tools.TOLERANCE && Math.Abs(vector.Z) < Tools.TOLERANCE)
            {
                return true;
            }

            return false;
        }
    }
}
