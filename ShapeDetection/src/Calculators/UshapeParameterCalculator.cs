/*
 * Measures U-profile height, width, web thickness, radii and flange thickness from indexed outline
 * points and writes them into the DetectedProfileData passed in. Calculate, CalculateU5 and
 * CalculateU6 follow one order: height and width are stored first, then the web thickness measured
 * along a single axis, then both radii, then the flange thickness, which reads the stored Width,
 * Radius2 and FlangeSlopeRatio. Each returns false at the first required distance that fails, and
 * values written before that point stay on profileData. The variants differ in the web bound
 * check, the slope reach and whether the slope ratio is reset.
 */
using ShapeDetection.Data;
using System;

namespace ShapeDetection.Calculators
{
    /// <summary>
    /// The U variants differ in how the web is measured and in the reach used for the flange slope.
    /// </summary>
    public class UshapeParameterCalculator
    {
        public bool Calculate(ProfileShapeData shapeData, DetectedProfileData profileData)
        {
            if (!ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.HeightIdx1, shapeData.HeightIdx2, out double height) ||
                !ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.WidthIdx1, shapeData.WidthIdx2, out double width))
            {
                return false;
            }

            // Stored before the web and flange steps, so Height and Width remain set even when a
            // later step returns false.
            profileData.Height = height;
            profileData.Width = width;

            // Must run after Width is stored, because the flange step below reads
            // profileData.Width.
            if (!CalculateWebThickness(shapeData, profileData, out double webThickness))
            {
                return false;
            }

            profileData.WebThickness = webThickness;

            // The radii must be stored before the flange thickness, which adds Radius2.
            ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.Radius1Idx1, shapeData.Radius1Idx2, out double radius1);
            // Radius lookups are not checked; a failed lookup still stores whatever TryGetDistance
            // left in the out value.
            ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.Radius2Idx1, shapeData.Radius2Idx2, out double radius2);

            profileData.Radius1 = radius1;
            profileData.Radius2 = radius2;



            // With no slope this is the measured edge plus Radius2; for example, an edge of 9 with
            // Radius2 5 gives 14.
            if (!CalculateFlangeThickness(shapeData, profileData, out double flangeThickness))
            {
                return false;
            }

            // Unlike CalculateU5, FlangeSlopeRatio is left as it was.
            profileData.FlangeThickness = flangeThickness;

            return true;
        }

        /// <summary>
        /// U5 measures the web along one axis and zeroes the slope ratio after the flange thickness
        /// is computed, so a stored slope still affects the thickness.
        /// </summary>
        public bool CalculateU5(ProfileShapeData shapeData, DetectedProfileData profileData)
        {
            if (!ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.HeightIdx1, shapeData.HeightIdx2, out double height) ||
                !ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.WidthIdx1, shapeData.WidthIdx2, out double width))
            {
                return false;
            }

            profileData.Height = height;
            profileData.Width = width;

            // The web runs across the profile, so a vertical profile measures it along X and a
            // horizontal one along Y.
            if (shapeData.Orientation == OrientationEnum.Vertical)
            {
                // Unlike Calculate, no index bound check runs before this lookup, so out-of-range
                // indexes are left to TryGetDistance.
                if (!ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.WebThicknessIdx1, shapeData.WebThicknessIdx2, out double webThickness, "X"))
                {
                    return false;
                }
                profileData.WebThickness = webThickness;

            }
            else
            {
                if (!ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.WebThicknessIdx1, shapeData.WebThicknessIdx2, out double webThickness, "Y"))
                {
                    return false;
                }
                profileData.WebThickness = webThickness;

            }

            ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.Radius1Idx1, shapeData.Radius1Idx2, out double radius1);
            ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.Radius2Idx1, shapeData.Radius2Idx2, out double radius2);
            profileData.Radius1 = radius1;
            profileData.Radius2 = radius2;

            // Uses the quarter-width reach, with FlangeSlopeRatio still at its stored value.
            if (!CalculateFlangeThickness(shapeData, profileData, out double flangeThickness))
            {
                return false;
            }

            profileData.FlangeThickness = flangeThickness;
            // Cleared after the thickness has used it, so any later flange step on this
            // profileData sees no slope and adds only Radius2.
            profileData.FlangeSlopeRatio = 0;
            return true;
        }

        /// <summary>
        /// U6 carries the flange slope to half the width instead of a quarter.
        /// </summary>
        public bool CalculateU6(ProfileShapeData shapeData, DetectedProfileData profileData)
        {
            // Same steps as CalculateU5 up to the flange thickness.
            if (!ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.HeightIdx1, shapeData.HeightIdx2, out double height) ||
                !ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.WidthIdx1, shapeData.WidthIdx2, out double width))
            {
                return false;
            }

            profileData.Height = height;
            profileData.Width = width;

            if (shapeData.Orientation == OrientationEnum.Vertical)
            {
                if (!ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.WebThicknessIdx1, shapeData.WebThicknessIdx2, out double webThickness, "X"))
                {
                    return false;
                }
                profileData.WebThickness = webThickness;

            }
            else
            {
                if (!ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.WebThicknessIdx1, shapeData.WebThicknessIdx2, out double webThickness, "Y"))
                {
                    return false;
                }
                profileData.WebThickness = webThickness;

            }

            ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.Radius1Idx1, shapeData.Radius1Idx2, out double radius1);
            ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.Radius2Idx1, shapeData.Radius2Idx2, out double radius2);
            profileData.Radius1 = radius1;
            profileData.Radius2 = radius2;

            // Uses the half-width reach, and FlangeSlopeRatio keeps its stored value afterwards.
            if (!CalculateFlangeThicknessU6(shapeData, profileData, out double flangeThickness))
            {
                return false;
            }

            profileData.FlangeThickness = flangeThickness;

            return true;
        }

        private bool CalculateWebThickness(ProfileShapeData shapeData, DetectedProfileData profileData, out double thickness)
        {
            // Preset so the bound-failure path returns a thickness of 0.
            thickness = 0;

            // A guard on the upper bound only; negative indexes are left to TryGetDistance.
            if (shapeData.WebThicknessIdx1 < profileData.PolygonPoints.Count && shapeData.WebThicknessIdx2 < profileData.PolygonPoints.Count)
            {
                // Every orientation other than Vertical measures along Y, not only a horizontal
                // one.
                if (shapeData.Orientation != OrientationEnum.Vertical)
                {
                    return ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.WebThicknessIdx1, shapeData.WebThicknessIdx2, out thickness, "Y");
                }

                return ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.WebThicknessIdx1, shapeData.WebThicknessIdx2, out thickness, "X");

            }

            // Reached when either index is at or past the point count.
            return false;
        }

        /// <summary>
        /// Adds Radius2 to the measured edge, then (Width / 4 − Radius2) × tan(slope) when the
        /// slope is positive. For example, width 120, Radius2 10 and slope 0.1 rad add 20 × tan
        /// 0.1, which is about 2.01.
        /// </summary>
        private bool CalculateFlangeThickness(ProfileShapeData shapeData, DetectedProfileData profileData, out double thickness)
        {
            if (ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.FlangeThickness1Idx1, shapeData.FlangeThickness1Idx2, out thickness))
            {
                thickness += profileData.Radius2;

                // A zero or negative ratio skips the slope term.
                if ( profileData.FlangeSlopeRatio > 0)
                {
                    // If Radius2 is larger than a quarter of the width, part is negative and the
                    // slope term lowers the thickness.
                    double part = (profileData.Width / 4) - profileData.Radius2;
                    thickness += part * Math.Tan(profileData.FlangeSlopeRatio);
                }

                return true;
            }

            // On failure the out value is whatever TryGetDistance assigned; every caller here
            // returns false without using it.
            return false;
        }

        private bool CalculateFlangeThicknessU6(ProfileShapeData shapeData, DetectedProfileData profileData, out double thickness)
        {
            if (ShapeDetectionTools.TryGetDistance(profileData.PolygonPoints, shapeData.FlangeThickness1Idx1, shapeData.FlangeThickness1Idx2, out thickness))
            {
                thickness += profileData.Radius2;

                if (profileData.FlangeSlopeRatio > 0)
                {
                    // For example, width 100, Radius2 8 and slope 0.05 rad add 42 × tan 0.05,
                    // which is about 2.10.
                    double part = (profileData.Width / 2) - profileData.Radius2;
                    thickness += part * Math.Tan(profileData.FlangeSlopeRatio);
                }

                return true;
            }

            return false;
        }


    }
}
