/*
 * Measures an I-shaped profile from pairs of polygon point indexes in the shape data and writes
 * height, width, web and flange thickness and both radii into the detected profile data. The
 * flange thickness is then corrected by the second radius and the flange slope.
 */
using ShapeDetection.Data;
using System;

namespace ShapeDetection.Calculators
{
    public class IshapeParameterCalculator
    {
        public bool Calculate(ProfileShapeData shapeData, DetectedProfileData profileData)
        {
            if (!ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.HeightIdx1, shapeData.HeightIdx2, out double height) ||
                !ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.WidthIdx1, shapeData.WidthIdx2, out double width) ||
                !ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.WebThicknessIdx1, shapeData.WebThicknessIdx2, out double webThickness))
            {
                return false;
            }

            // The results of the two radius calls are not checked, so a profile without measurable
            // radii still succeeds.
            ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.Radius1Idx1, shapeData.Radius1Idx2, out double radius1);
            ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.Radius2Idx1, shapeData.Radius2Idx2, out double radius2);

            // The flange thickness reads Width and Radius2 from profileData, so the measured
            // values are stored first.
            profileData.Width = width;
            profileData.Radius1 = radius1;
            profileData.Radius2 = radius2;
            if (!CalculateFlangeThickness(shapeData, profileData, out double flangeThickness))
            {
                return false;
            }

            // Height, web and flange thickness are written only after the flange measurement
            // succeeds. If that measurement fails, Width and both radii have already been
            // overwritten.
            profileData.Height = height;
            profileData.WebThickness = webThickness;
            profileData.FlangeThickness = flangeThickness;

            return true;
        }

        private bool CalculateFlangeThickness(ProfileShapeData shapeData, DetectedProfileData profileData, out double thickness)
        {
            if (!ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.FlangeThickness1Idx1, shapeData.FlangeThickness1Idx2, out double flangeThickness))
            {
                thickness = 0;
                return false;
            }

            // The measured flange distance is extended by Radius2.
            flangeThickness += profileData.Radius2;

            if (profileData.FlangeSlopeRatio > 0 )
            {

                // With a slope, the thickness grows by (Width/4 − Radius2)·tan(slope). For
                // example, measured 10, Radius2 2, Width 200 and slope 0.1 give 12 + 48·0.1003 ≈
                // 16.82.
                double part = (profileData.Width / 4) - profileData.Radius2;
                flangeThickness += part * Math.Tan(profileData.FlangeSlopeRatio);
            }

            thickness = flangeThickness;
            return true;
        }
    }
}
