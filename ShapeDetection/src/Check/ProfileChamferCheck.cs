/*
 * Finds which polygon points carry a chamfer and checks them against the shape's web and flange
 * chamfer point indexes, requiring one common radius per group. The results are exposed as
 * WebRadius and FlangeRadius, both reset to 0 and set only when every check passes.
 */
using System;
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;
using ShapeDetection.Data;

namespace ShapeDetection.Check
{
    public class ProfileChamferCheck
    {
        public double WebRadius { get; private set; }
        public double FlangeRadius { get; private set; }

        public bool CheckChamferRadius(List<Point> polygonPoints, List<double> chamfers, ProfileShapeData shapeData)
        {
            List<int> chamferPointsFound = GetChamferIndexes(chamfers);

            WebRadius = 0;
            FlangeRadius = 0;

            // There must be exactly as many chamfered points as the two index lists hold together,
            // so an extra chamfer anywhere fails. For example, chamfers [0, 12, 0, 12] give points
            // 1 and 3, which match one web index and one flange index.
            if (shapeData.WebChamferPointIndexes == null || shapeData.FlangeChamferPointIndexes == null || chamferPointsFound == null ||
                chamferPointsFound.Count != shapeData.WebChamferPointIndexes.Count + shapeData.FlangeChamferPointIndexes.Count)
            {
                return false;
            }

            if (!TryCalculateRadius(polygonPoints, chamfers, chamferPointsFound, shapeData.WebChamferPointIndexes, out double webRadius) ||
                !TryCalculateRadius(polygonPoints, chamfers, chamferPointsFound, shapeData.FlangeChamferPointIndexes, out double flangeRadius))
            {
                return false;
            }

            WebRadius = webRadius;
            FlangeRadius = flangeRadius;
            return true;
        }

        /// <summary>
        /// A chamfer counts when its magnitude exceeds tolerance. A null list gives no points,
        /// which the count check rejects unless both index lists are empty.
        /// </summary>
        private List<int> GetChamferIndexes(List<double> chamfers)
        {
            List<int> pointsFound = new List<int>();

            if (chamfers == null)
            {
                return pointsFound;
            }

            for (int i = 0; i < chamfers.Count; i++)
            {
                if (Math.Abs(chamfers[i]) > ShapeDetectionTools.Tolerance)
                {
                    pointsFound.Add(i);
                }
            }
            return pointsFound;
        }

        private bool TryCalculateRadius(List<Point> polygonPoints, List<double> chamfers, List<int> chamferPointsFound, List<int> chamferRuleIndexes, out double radius)
        {
            radius = ShapeDetectionTools.Undefined;

            foreach (int i in chamferRuleIndexes)
            {
                if (!chamferPointsFound.Contains(i) || !ShapeDetectionTools.TryGetRadius(polygonPoints, i, out double pointRadius))
                {
                    return false;
                }
               

                // A negative radius is read as not yet set, so the first point fixes the radius.
                // Each later point must agree with it and with its own chamfer magnitude.
                if (radius < 0)
                {
                    radius = pointRadius;
                }
                else
                {
                    if (Math.Abs(radius - pointRadius) > ShapeDetectionTools.Tolerance ||
                        !RadiusValueMatchesWithChamferValue(chamfers, i, radius))
                    {
                        return false;
                    }
                }
            }

            // An empty index list leaves the radius unset, and that is reported as 0 with success.
            if (radius == ShapeDetectionTools.Undefined)
            {
                radius = 0;
            }

            return true;
        }

        private bool RadiusValueMatchesWithChamferValue(List<double> chamfers, int idx, double radius)
        {
            return Math.Abs(Math.Abs(chamfers[idx]) - radius) < ShapeDetectionTools.Tolerance;
        }
    }
}
