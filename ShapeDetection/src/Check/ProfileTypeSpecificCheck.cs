using System;
using System.Collections.Generic;

using ShapeDetection.Data;

namespace ShapeDetection.Check
{
    public sealed class ProfileTypeSpecificCheck
    {
        public static bool RunChecks(ProfileShapeData shapeData, DetectedProfileData profileData)
        {
            if (profileData == null)
            {
                return false;
            }

            switch (profileData.ProfileShape)
            {
                case ProfileShape.I1:
                case ProfileShape.I2:
                case ProfileShape.I3:
                case ProfileShape.I4:
                case ProfileShape.I5:
                case ProfileShape.I6:
                case ProfileShape.I7:
                case ProfileShape.I8:
                    return FlangeThicknessCheck(shapeData, profileData);
                case ProfileShape.L1:
                case ProfileShape.L2:
                case ProfileShape.L3:
                case ProfileShape.L4:
                    return ShapeIsUprightCheck(shapeData, profileData) && FlangeThicknessCheck(shapeData, profileData);
                default:
                    return true;
            }
        }

        public static bool RunCircleProfileCheck(DetectedProfileData profileData, List<double> chamfers, List<double> innerChamfers)
        {
            if (profileData == null || profileData.PolygonPoints == null || chamfers == null)
            {
                return false;
            }

            // A circle is one point whose chamfer magnitude is its radius. A hollow circle also
            // needs one inner point whose chamfer is smaller by more than tolerance; for example,
            // chamfers [-50] and [40] give CircleHollow with radii 50 and 40. In every other case
            // a solid Circle is set.
            if (profileData.PolygonPoints.Count == 1 && chamfers.Count == 1 && Math.Abs(chamfers[0]) > ShapeDetectionTools.Tolerance)
            {
                if (profileData.InnerPolygonPoints != null && profileData.InnerPolygonPoints.Count == 1 && innerChamfers != null && innerChamfers.Count == 1
                    && Math.Abs(innerChamfers[0]) > ShapeDetectionTools.Tolerance && Math.Abs(chamfers[0]) - Math.Abs(innerChamfers[0]) > ShapeDetectionTools.Tolerance)
                {
                    profileData.ProfileShape = ProfileShape.CircleHollow;
                    profileData.Radius1 = Math.Abs(chamfers[0]);
                    profileData.Radius2 = Math.Abs(innerChamfers[0]);
                    return true;
                }
                profileData.ProfileShape = ProfileShape.Circle;
                profileData.Radius1 = Math.Abs(chamfers[0]);
                return true;
            }

            return false;
        }

        private static bool ShapeIsUprightCheck(ProfileShapeData shapeData, DetectedProfileData detectedProfile)
        {
            // Width and height are signed coordinate differences, so index order matters. A width
            // pair running right to left gives a negative width, which any nonnegative height
            // passes.
            double width = detectedProfile.PolygonPoints[shapeData.WidthIdx2].X - detectedProfile.PolygonPoints[shapeData.WidthIdx1].X;
            double height = detectedProfile.PolygonPoints[shapeData.HeightIdx2].Y - detectedProfile.PolygonPoints[shapeData.HeightIdx1].Y;

            return height >= width;
        }

        private static bool FlangeThicknessCheck(ProfileShapeData shapeData, DetectedProfileData detectedProfile)
        {
            if (!ShapeDetectionTools.TryGetDistance(detectedProfile.PolygonPoints, shapeData.FlangeThickness1Idx1, shapeData.FlangeThickness1Idx2, out double flangeThickness1) ||
                !ShapeDetectionTools.TryGetDistance(detectedProfile.PolygonPoints, shapeData.FlangeThickness2Idx1, shapeData.FlangeThickness2Idx2, out double flangeThickness2))
            {
                return false;
            }

      
            // The two flange thickness measurements must agree within tolerance.
            return Math.Abs(flangeThickness1 - flangeThickness2) < ShapeDetectionTools.Tolerance;
        }
    }
}
