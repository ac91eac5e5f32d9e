/*
 * Measures a solid rectangle's height and width from two index pairs on the outer polygon. Both
 * measurements must succeed before either is written to the profile data.
 */
using ShapeDetection.Data;

namespace ShapeDetection.Calculators
{
    public class RectangleShapeParameterCalculator
    {
        public bool Calculate(ProfileShapeData shapeData, DetectedProfileData profileData)
        {
            if (!ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.HeightIdx1, shapeData.HeightIdx2, out double height) ||
                !ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.WidthIdx1, shapeData.WidthIdx2, out double width))
            {
                return false;
            }

            profileData.Height = height;
            profileData.Width = width;
            return true;
        }
    }
}
