/*
 * Measures hollow rectangles in two passes. The inner pass stores only HeightInner from the inner
 * polygon, and the outer pass stores height and width and derives the web thickness.
 */
using ShapeDetection.Data;
using System;

namespace ShapeDetection.Calculators
{
    public class RectangleHollowShapeParameterCalculator
    {
        public bool Calculate(ProfileShapeData shapeData, DetectedProfileData profileData, bool innerShape)
        {
            if (innerShape)
            {
                if (!ShapeDetectionTools.TryGetDistance(profileData.InnerPolygonPoints, shapeData.HeightIdx1, shapeData.HeightIdx2, out double heightInner))
                {
                    return false;
                }
                profileData.HeightInner = heightInner;
                return true;
            }

            if (!ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.HeightIdx1, shapeData.HeightIdx2, out double height) ||
                !ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.WidthIdx1, shapeData.WidthIdx2, out double width))
            {
                return false;
            }

            profileData.Height = height;
            profileData.Width = width;
            // When an inner pass has stored a positive inner height, the wall thickness is half
            // the height difference: outer 200 and inner 180 give 10. Otherwise it falls back to
            // the difference of the two radii.
            if (profileData.HeightInner > 0)
            {
                profileData.WebThickness = Math.Abs((height - profileData.HeightInner)/2);
            }
            else
            {
                profileData.WebThickness = Math.Abs(profileData.Radius1 - profileData.Radius2);
            }
            
            return true;
        }
    }
}
