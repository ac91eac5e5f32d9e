/*
 * Supplies the shared geometry helpers for shape matching: a fixed 0.01 tolerance for comparing
 * coordinates, a vector between two points, and checks that listed groups of polygon vertices
 * share an X or a Y value. Distances between two vertices can be measured in full or with one
 * coordinate zeroed. A corner radius is accepted only when a vertex lies equally far from both of
 * its cyclic neighbours. The methods are static and keep no state.
 */
using System;
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace ShapeDetection
{
    public sealed class ShapeDetectionTools
    {
        private const double ToleranceSetting = 0.01;
        private const double AngleToleranceSetting = 0.01;
        private const double UndefinedValue = -1;

        public static double AngleTolerance => AngleToleranceSetting;
        public static double Tolerance => ToleranceSetting;
        public static double Undefined => UndefinedValue;

        public static Vector GetVector(Point point1, Point point2)
        {
            if (point1 == null || point2 == null)
            {
                return null;
            }
            // The vector runs from point1 to point2, so (1,2,0) to (4,6,0) gives (3,4,0).
            return new Vector(point2.X - point1.X, point2.Y - point1.Y, point2.Z - point1.Z);
        }

        public static bool IsSameX(Point point1, Point point2)
        {
            // The comparison is strict, so points exactly 0.01 apart count as different, and a
            // null point never matches.
            return point1 != null && point2 != null && Math.Abs(point1.X - point2.X) < Tolerance;
        }

        public static bool IsSameY(Point point1, Point point2)
        {
            return point1 != null && point2 != null && Math.Abs(point1.Y - point2.Y) < Tolerance;
        }

        /// <summary>
        /// All points listed in one entry must share X; an empty entry adds no constraint. A null
        /// entry or an index past the end fails the whole check. An empty list passes. Negative
        /// indexes are not tested here.
        /// </summary>
        public static bool CheckXpoints(List<List<int>> indexesX, List<Point> polygonPoints)
        {
            if (indexesX == null || polygonPoints == null)
            {
                return false;
            }

            foreach (List<int> xIndexes in indexesX)
            {
                if (xIndexes == null)
                {
                    return false;
                }

                foreach (int index in xIndexes)
                {
                    // Each index is compared with the entry's first index. That first index is
                    // also the first one tested, so its range check runs before it serves as the
                    // reference.
                    if (index >= polygonPoints.Count || !IsSameX(polygonPoints[xIndexes[0]], polygonPoints[index]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public static bool CheckYpoints(List<List<int>> indexesY, List<Point> polygonPoints)
        {
            if (indexesY == null || polygonPoints == null)
            {
                return false;
            }

            foreach (List<int> yIndexes in indexesY)
            {
                if (yIndexes == null)
                {
                    return false;
                }

                foreach (int index in yIndexes)
                {
                    if (index >= polygonPoints.Count || !IsSameY(polygonPoints[yIndexes[0]], polygonPoints[index]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public static bool TryGetDistance(List<Point> polygonPoints, int idx1, int idx2, out double distance, string axis = "")
        {
            if (polygonPoints == null || idx1 >= polygonPoints.Count || idx2 >= polygonPoints.Count)
            {
                distance = 0;
                return false;
            }

            // New Point instances are built so that zeroing a coordinate below leaves the caller's
            // polygon points as they were.
            Point point1 = new Point(polygonPoints[idx1]);
            Point point2 = new Point(polygonPoints[idx2]);
            // With axis "X" both Y values are dropped, so (0,0,0) to (3,4,0) measures 3. Z still
            // counts, and any other axis string gives the full 3D distance.
            if (axis == "X")
            {
                point1.Y = 0;
                point2.Y = 0;
            }

            if (axis == "Y")
            {
                point1.X = 0;
                point2.X = 0;
            }
            distance = Distance.PointToPoint(point1, point2);
            return true;
        }

        /// <summary>
        /// The vertex is treated as the arc centre. The result is its distance to the previous
        /// vertex, accepted only when the distance to the next vertex is within the tolerance, e.g.
        /// 10 and 10.005 gives radius 10.
        /// </summary>
        public static bool TryGetRadius(List<Point> polygonPoints, int chamferIdx, out double radius)
        {
            radius = 0;
            if (polygonPoints == null || chamferIdx > polygonPoints.Count - 1 || chamferIdx < 0)
            {
                return false;
            }

            int previousIdx;
            int nextIdx;
            // Neighbours wrap around the closed polygon: with four points, index 0 uses 3 and 1,
            // and index 3 uses 2 and 0. A one-point list gets next index 1, which TryGetDistance
            // rejects.
            if (chamferIdx == 0)
            {
                previousIdx = polygonPoints.Count - 1;
                nextIdx = chamferIdx + 1;
            }
            else if (chamferIdx == polygonPoints.Count - 1)
            {
                previousIdx = chamferIdx - 1;
                nextIdx = 0;
            }
            else
            {
                previousIdx = chamferIdx - 1;
                nextIdx = chamferIdx + 1;
            }

            // The first call writes radius, so on a failed match it can still hold the
            // previous-side distance while false is returned.
            if (!TryGetDistance(polygonPoints, chamferIdx, previousIdx, out radius)
                || !TryGetDistance(polygonPoints, chamferIdx, nextIdx, out double distance)
                || Math.Abs(radius - distance) >= Tolerance)
            {
                return false;
            }
            return true;
        }
    }
}
