/*
 * Measures an L profile's height, width and two leg thicknesses from outline points picked by the
 * rule's index pairs, and writes them into the DetectedProfileData passed in. Calculate reads the
 * main distances and both radii, stores the radii, then calls CalculateFlangeandWebThickness,
 * which depends on Radius2 already being on profileData. A false result means a required distance
 * could not be measured.
 */
using ShapeDetection.Data;

namespace ShapeDetection.Calculators
{
    /// <summary>
    /// Derives L-profile dimensions. Both leg thicknesses are measured without the rounding and
    /// then corrected.
    /// </summary>
    public class LshapeParameterCalculator
    {
        public bool Calculate(ProfileShapeData shapeData, DetectedProfileData profileData)
        {
            // Any failed distance returns false before profileData is written.
            if (!ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.HeightIdx1, shapeData.HeightIdx2, out double height) ||
                !ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.WidthIdx1, shapeData.WidthIdx2, out double width) ||
                !ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.WebThicknessIdx1, shapeData.WebThicknessIdx2, out double webThickness))
            {
                return false;
            }

            // Radius lookups are not checked, so a missing radius does not reject the shape; the
            // stored value is whatever TryGetDistance left in the out parameter.
            ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.Radius1Idx1, shapeData.Radius1Idx2, out double radius1);
            ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.Radius2Idx1, shapeData.Radius2Idx2, out double radius2);
            profileData.Radius1 = radius1;
            profileData.Radius2 = radius2;

            // Overwrites the webThickness measured above with the rounding-corrected value.
            if (!CalculateFlangeandWebThickness(shapeData, profileData, out double flangeThickness, out webThickness))
            {
                return false;
            }
         
            // These are written only after both thickness steps succeed, so a failure above leaves
            // them unchanged while Radius1 and Radius2 are already updated.
            profileData.Height = height;
            profileData.Width = width;
            profileData.WebThickness = webThickness;
            profileData.FlangeThickness = flangeThickness;
            
            return true;
        }

        private bool CalculateFlangeandWebThickness(ProfileShapeData shapeData, DetectedProfileData profileData, out double flangeThickness, out double webThickness)
        {

            if (ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.FlangeThickness1Idx1, shapeData.FlangeThickness1Idx2, out flangeThickness)
                && ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.WebThicknessIdx1, shapeData.WebThicknessIdx2, out webThickness))
            {
                // These use the Radius2 that Calculate has just measured and stored.
                flangeThickness += profileData.Radius2;
                // For example, a measured leg edge of 7 with Radius2 9 gives 16.
                webThickness += profileData.Radius2;
                return true;
            }
            else
            {
            // Both outs are set here because the && can skip the web lookup, which would leave
            // webThickness unassigned.
            flangeThickness = 0;
            webThickness = 0;
            return false;
            }

        }
    }
}
