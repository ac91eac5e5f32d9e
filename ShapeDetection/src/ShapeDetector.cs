/*
 * Finds which predefined profile shape a cross-section polygon matches. It tries the polygon in up
 * to four orientations, calling RotateProfile90Ccw between tries; if none fits, it mirrors across
 * the Y axis and tries four more. One DetectedProfileData instance is mutated throughout by
 * rotation, mirroring, start-point resets and every rule attempt, and that same object is returned
 * on success. A single-point polygon goes to the circle check, a polygon with an inner void goes
 * only to the two rectangle-hollow rules, and any other polygon is tried against the loaded rule
 * list in order. Each rule test runs its cheap checks first and ends with ParameterCalculator,
 * whose result decides the match.
 */
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;
using ShapeDetection.Check;
using ShapeDetection.Data;
using ShapeDetection.ShapeRules;
using ShapeDetection.Calculators;

namespace ShapeDetection
{
    public class ShapeDetector
    {
        /// <summary>
        /// The rules are loaded once per detector and reused for every detection. Their order
        /// decides which rule wins when several could match.
        /// </summary>
        private readonly List<ProfileShapeData> profileShapeRules;

        public ShapeDetector()
        {
            this.profileShapeRules = ProfileShapeRules.GetAllProfileShapeRules().ProfileShapeList;
        }

        public DetectedProfileData GetDetectedProfileData(List<Point> polygonPoints, List<double> chamfers,
            List<List<Point>> innerVoids, List<List<double>> innerVoidsChamfers)
        {
            if (polygonPoints == null || polygonPoints.Count <= 0)
            {
                return null;
            }
            // Only zero or one inner void is supported; more returns null before any detection
            // work. Both void lists must be non-null because their Count is read directly.
            if (innerVoids.Count > 1 || innerVoidsChamfers.Count > 1)
            {
                return null;
            }

            // Outer chamfers are kept on the data object. Inner void chamfers are passed
            // separately as a parameter down to the circle and rectangle-hollow checks.
            DetectedProfileData detectedProfileData = new DetectedProfileData
            {
                PolygonPoints = polygonPoints,
                InnerPolygonPoints = innerVoids.Count == 1 ? innerVoids[0] : null,
                Chamfers = chamfers
            };

            DetectedProfileData profileDataResult =
                TryDetectShapeWithRotations(detectedProfileData, innerVoidsChamfers);
            if (profileDataResult != null)
            {
                return profileDataResult;
            }

            // Try to mirror profile over Y-axis
            detectedProfileData.MirrorProfileAcrossAxisY();
            // Mirroring changes which vertex is bottom-left. The start point is reset because the
            // rules compare vertices by index.
            detectedProfileData.SetStartPointToBottomLeftmost();
            return TryDetectShapeWithRotations(detectedProfileData, innerVoidsChamfers);
        }

        private DetectedProfileData TryDetectShapeWithRotations(DetectedProfileData profileData,
            List<List<double>> innerVoidsChamfers)
        {
            // Try different profile rotations
            const int maxNumberOfRotations = 4;
            for (int rotations = 0; rotations < maxNumberOfRotations; rotations++)
            {
                // This is set before each attempt, so a match returns with the loop count, 0 to 3,
                // already recorded. The mirrored pass writes it again.
                profileData.ProfileRotationQuadrant = rotations;
                if (TryDetectShape(profileData, innerVoidsChamfers.Count == 1 ? innerVoidsChamfers[0] : null))
                {
                    return profileData;
                }

                // After the fourth failure the object keeps its last rotated state, and
                // GetDetectedProfileData mirrors from that state.
                profileData.RotateProfile90Ccw();
                profileData.SetStartPointToBottomLeftmost();
            }
            return null;
        }

        private bool TryDetectShape(DetectedProfileData profileData, List<double> innerChamfers)
        {
            // A single point stands for a circle. The circle check receives both the outer and the
            // inner chamfers.
            if (profileData.PolygonPoints.Count == 1)
            {
                return ProfileTypeSpecificCheck.RunCircleProfileCheck(profileData, profileData.Chamfers,
                    innerChamfers);
            }
            else if (profileData.InnerPolygonPoints != null && profileData.InnerPolygonPoints.Count > 0)
            {
                return DetectRectangleHollowShape(profileData, profileData.Chamfers, innerChamfers);
            }

            // The first matching rule wins. Rules write into profileData while they are tested, so
            // fields written by a failed rule can stay set unless a later match overwrites them.
            foreach (ProfileShapeData profileShapeData in this.profileShapeRules)
            {
                if (DetectShapeData(profileShapeData, profileData, profileData.Chamfers, false))
                {
                    return true;
                }
            }
            return false;
        }

        private bool DetectRectangleHollowShape(DetectedProfileData profileData, List<double> chamfers,
            List<double> innerChamfers)
        {
            // The inner void is checked against both variants first, then the outer polygon; both
            // must match. The inner pass stores Radius2 and the outer pass stores Radius1 and
            // Orientation. The two sides may match different variants, e.g. variant 0 inside and
            // variant 1 outside.
            RectangleHollowRules rectangleHollowRules = new RectangleHollowRules();
            List<ProfileShapeData> rectangleHollowShapeRules = rectangleHollowRules.GetShapeRules();

            // Check if either variant of rectangle hollow matches inner shape
            if (!DetectShapeData(rectangleHollowShapeRules[0], profileData, innerChamfers, true)
                && !DetectShapeData(rectangleHollowShapeRules[1], profileData, innerChamfers, true))
            {
                return false;
            }

            // Check if either variant of rectangle hollow matches outer shape
            if (DetectShapeData(rectangleHollowShapeRules[0], profileData, chamfers, false)
                || DetectShapeData(rectangleHollowShapeRules[1], profileData, chamfers, false))
            {
                return true;
            }
            return false;
        }

        private bool DetectShapeData(ProfileShapeData profileShapeData, DetectedProfileData detectedProfileData,
            List<double> chamfers, bool innerShape)
        {
            List<Point> InputPoints;
            if (innerShape)
            {
                InputPoints = detectedProfileData.InnerPolygonPoints;
            }
            else
            {
                InputPoints = detectedProfileData.PolygonPoints;
            }
            // Check if polygon point count is equal
            if (profileShapeData.PolygonPointCount != InputPoints.Count)
            {
                // Point count is compared first as the cheapest filter, and the later checks index
                // into the points expecting this count.
                return false;
            }

            // Check if direction vectors are the same
            DirectionVectorCheck directionVectorCheck = new DirectionVectorCheck();
            if (!directionVectorCheck.CheckDirectionVectors(profileShapeData.DirectionVectors, InputPoints,
                profileShapeData.Orientation))
            {
                return false;
            }

            // Check chamfers
            ProfileChamferCheck profileChamferCheck = new ProfileChamferCheck();
            if (!profileChamferCheck.CheckChamferRadius(InputPoints, chamfers, profileShapeData))
            {
                return false;
            }

            // Check if rules apply: X and Y equality checks for certain points
            if (!ShapeDetectionTools.CheckXpoints(profileShapeData.SameXindexes, InputPoints)
                || !ShapeDetectionTools.CheckYpoints(profileShapeData.SameYindexes, InputPoints))
            {
                return false;
            }


            // Set profile shape to be able to check profile type specific checks
            detectedProfileData.ProfileShape = profileShapeData.ProfileShape;
            // ProfileShape stays set even when these checks fail; the next rule that succeeds
            // overwrites it.
            if (!ProfileTypeSpecificCheck.RunChecks(profileShapeData, detectedProfileData))
            {
                return false;
            }

            // Set fields for the detected profile data
            if (profileShapeData.ProfileShape == ProfileShape.RectangleHollow1
                || profileShapeData.ProfileShape == ProfileShape.RectangleHollow2)
            {
                // For rectangle hollows the flange radius found on the inner polygon goes into
                // Radius2 and the one on the outer polygon into Radius1. Web radius and flange
                // slope are not stored here.
                if (innerShape)
                {
                    detectedProfileData.Radius2 = profileChamferCheck.FlangeRadius;
                    return ParameterCalculator.GetProfileParameters(profileShapeData, detectedProfileData, innerShape);
                }

                detectedProfileData.Radius1 = profileChamferCheck.FlangeRadius;
                detectedProfileData.Orientation = profileShapeData.Orientation;
                return ParameterCalculator.GetProfileParameters(profileShapeData, detectedProfileData, innerShape);
            }

            // All other shapes take the flange slope from the direction-vector check and both
            // radii from the chamfer check: web radius as Radius1, flange radius as Radius2.
            detectedProfileData.FlangeSlopeRatio = directionVectorCheck.FlangeSlope;
            detectedProfileData.Radius1 = profileChamferCheck.WebRadius;
            detectedProfileData.Radius2 = profileChamferCheck.FlangeRadius;
            detectedProfileData.Orientation = profileShapeData.Orientation;
            return ParameterCalculator.GetProfileParameters(profileShapeData, detectedProfileData, innerShape);
        }
    }
}
