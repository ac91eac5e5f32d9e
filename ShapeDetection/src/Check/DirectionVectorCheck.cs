/*
 * Checks that each edge of a closed polygon points in the direction expected for a shape. When
 * some edges may be sloped, it also checks that all sloped edges share one slope, which is then
 * exposed as FlangeSlope. Edge vectors are built and normalised first, then compared in order with
 * the list of expected directions.
 */
using ShapeDetection.Data;
using System;
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace ShapeDetection.Check
{
    public class DirectionVectorCheck
    {
        public double FlangeSlope { get; private set; }

        public bool CheckDirectionVectors(List<DirectionVectorData> directionVectorData, List<Point> polygonPoints, OrientationEnum orientation)
        {
            // FlangeSlope is reset at the start, so a failed check never leaves an earlier
            // profile's slope. It is set only on success and equals ShapeDetectionTools.Undefined
            // when no edge needed a slope.
            FlangeSlope = 0;
            double flangeSlope = ShapeDetectionTools.Undefined;

            if (directionVectorData == null || polygonPoints == null)
            {
                return false;
            }

            // The edge count must equal the expected count, so the i-th edge is always compared
            // with the i-th expected direction.
            if (TryGetDirectionVectors(polygonPoints, out List<Vector> directionVectors) && directionVectors != null && directionVectorData.Count == directionVectors.Count)
            {
                for (int i = 0; i < directionVectorData.Count; i++)
                {
                    if (!IsValidDirection(directionVectorData[i], directionVectors[i], orientation, ref flangeSlope))
                    {
                        return false;
                    }
                }
                FlangeSlope = flangeSlope;
                return true;
            }
            else
            {
                return false;
            }
        }

        private bool TryGetDirectionVectors(List<Point> polygonPoints, out List<Vector> directionVectors)
        {
            directionVectors = new List<Vector>();

            if (polygonPoints == null || polygonPoints.Count <= 2)
            {
                return false;
            }

            Vector directionVector;
            bool vectorFound = false;

            for (int i = 0; i < polygonPoints.Count; i++)
            {
                // The last point is joined back to the first, so n points give n edges. An edge
                // with no vector is skipped, which makes the list shorter than the point count.
                Point endPoint = i == polygonPoints.Count - 1 ? polygonPoints[0] : polygonPoints[i + 1];
                directionVector = ShapeDetectionTools.GetVector(polygonPoints[i], endPoint);

                if (directionVector != null)
                {
                    directionVector = directionVector.GetNormal();
                    directionVectors.Add(directionVector);
                    vectorFound = true;
                }
            }
            return vectorFound;
        }

        private bool IsValidDirection(DirectionVectorData directionVectorData, Vector directionVector, OrientationEnum orientation, ref double flangeSlope)
        {
            if (directionVectorData == null || directionVectorData.DirectionVector == null || directionVector == null)
            {
                return false;
            }

            double angle = directionVector.GetAngleBetween(directionVectorData.DirectionVector);

            // An AngleTolerance of zero means the edge must match the expected direction within
            // the fixed angle tolerance.
            if (directionVectorData.AngleTolerance == 0)
            {
                return Math.Abs(angle) < ShapeDetectionTools.AngleTolerance;
            }

            // A nonzero AngleTolerance allows a sloped edge whose angle is up to about 60 degrees.
            // The slope is the arctangent of the edge's component ratio, picked by orientation;
            // for example, a horizontal edge vector (0.1, 0.995) gives about 0.1005. Its sign must
            // then match the sign of AngleTolerance, and its size must stay within it.
            if (angle - Math.PI / 3 < ShapeDetectionTools.Tolerance)
            {
                double slope = orientation == OrientationEnum.Horizontal ? Math.Atan(directionVector.X / directionVector.Y) : Math.Atan(directionVector.Y / directionVector.X);
                // Rounding to six places keeps tiny numeric noise from splitting edges of equal
                // slope.
                slope = Math.Round(slope, 6);

                if (directionVectorData.AngleTolerance < 0)
                {
                    return slope <= 0 && slope > directionVectorData.AngleTolerance && TryGetSlopeValue(slope, ref flangeSlope);
                }
                else
                {
                    return slope >= 0 && slope < directionVectorData.AngleTolerance && TryGetSlopeValue(slope, ref flangeSlope);
                }
            }
            else
            {
                return false;
            }
        }

        private bool TryGetSlopeValue(double origSlope, ref double flangeSlope)
        {
            // The first sloped edge sets the shared slope magnitude, and each later one must match
            // it within tolerance. Edges sloping the other way with the same size still agree.
            if (flangeSlope == ShapeDetectionTools.Undefined)
            {
                flangeSlope = Math.Abs(origSlope);
                return true;
            }
            else
            {
                return Math.Abs(flangeSlope - Math.Abs(origSlope)) < ShapeDetectionTools.Tolerance;
            }
        }
    }
}
