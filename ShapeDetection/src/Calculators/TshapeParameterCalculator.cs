/*
 * Measures a T-shaped profile. Height, width and web thickness must all succeed, while the radii
 * and flange thickness are optional, and every value is written only after the required ones are
 * known.
 */
using ShapeDetection.Data;
using Tekla.Structures.Geometry3d;

namespace ShapeDetection.Calculators
{
    public class TshapeParameterCalculator
    {
        public bool Calculate(ProfileShapeData shapeData, DetectedProfileData profileData)
        {
            // Height and width pass an axis name to the distance call, chosen by orientation. A
            // vertical profile measures height on Y and width on X, and any other orientation
            // swaps them; web thickness is measured without an axis.
            string heightAxis = profileData.Orientation == OrientationEnum.Vertical ? "Y" : "X";
            string widthAxis = profileData.Orientation == OrientationEnum.Vertical ? "X" : "Y";

            if (!ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.HeightIdx1, shapeData.HeightIdx2, out double height, heightAxis) ||
                !ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.WidthIdx1, shapeData.WidthIdx2, out double width, widthAxis) ||
                !ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.WebThicknessIdx1, shapeData.WebThicknessIdx2, out double webThickness))
            {
                return false;
            }

            ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.Radius1Idx1, shapeData.Radius1Idx2, out double radius1);
            ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.Radius2Idx1, shapeData.Radius2Idx2, out double radius2);
            // The results of these three optional calls are not checked.
            ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.FlangeThickness1Idx1, shapeData.FlangeThickness1Idx2, out double flangeThickness);

            profileData.Height = height;
            profileData.Width = width;
            profileData.WebThickness = webThickness;
            profileData.FlangeThickness = flangeThickness;
            profileData.Radius1 = radius1;
            profileData.Radius2 = radius2;

            return true;
        }
    }
}
