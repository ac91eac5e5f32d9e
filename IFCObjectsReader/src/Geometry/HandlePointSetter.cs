/*
 * Decides whether an object's start and end handle points should move to the top face of its
 * profile, and if so shifts them there. TrySetHandlePointsToTopFlange first asks MoveHandlePoints
 * whether the member lies near horizontal with its Y axis near vertical. It then requires the
 * shared ObjectSettings entry "HandleChange" to be true. Both points are moved in the object's
 * local coordinate system by half a profile dimension, through the parametric or arbitrary helper,
 * and mapped back. Any failed check returns false before the points are written.
 */
using ShapeDetection.Data;
using System;
using IFCObjectsReader.Data;
using IFCObjectsReader.Settings;
using Tekla.Structures.Geometry3d;

namespace IFCObjectsReader.Geometry
{
    /// <summary>
    /// This is a factory class to solve the correct handle points of the object
    /// </summary>
    public sealed class HandlePointSetter
    {
        #region enumerators

        /// <summary>
        /// Type of the TS profile
        /// </summary>
        public enum ProfileType
        {
            /// <summary>
            /// Parametric profile (like: I-, U-, T- or L-profile).
            /// </summary>
            ParametricProfile,

            /// <summary>
            /// Arbitrary profile (like: polygon shaped profile)
            /// </summary>
            ArbitraryProfile
        }

        #endregion

        #region constants

        /// <summary>
        /// A folded extrusion-to-Z angle, in radians, above this value counts as near horizontal in
        /// MoveHandlePoints.
        /// </summary>
        private const double AngleLimit = 0.9207963267948965;
        /// <summary>
        /// Equals π/4, so the folded angle between the Y axis and Z must be under 45 degrees.
        /// </summary>
        private const double RotationLimit = Math.PI * 0.5 / 2;

        #endregion

        #region internal methods

        /// <summary>
        /// Sets the handle points of the given ifcObjectGeometryData to the upper flange of the profile
        /// The input profile needs to be symmetrical by the X and Y axises.
        /// </summary>
        /// <param name="objectGeometryData">The source and target object</param>
        /// <param name="profileType">The type of the profile which is generated from the SourceObject</param>
        /// <param name="xdim">The X dimension of the source profile</param>
        /// <param name="ydim">The Y dimension of the source profile</param>
        public static bool TrySetHandlePointsToTopFlange(IfcObjectGeometryData objectGeometryData, ProfileType profileType, double xdim, double ydim)
        {
            var extrusionVector = new Vector(objectGeometryData.EndPointTS - objectGeometryData.StartPointTS);

            // Orientation defaults to horizontal when no profile geometry was detected; only an
            // explicit vertical detection changes it.
            var profileOrientation = objectGeometryData.DetectedProfileGeometry != null &&
                                     objectGeometryData.DetectedProfileGeometry.Orientation ==
                                     OrientationEnum.Vertical
                ? OrientationEnum.Vertical
                : OrientationEnum.Horizontal;

            if (!MoveHandlePoints(extrusionVector, objectGeometryData.YDirTS, profileOrientation))
            {
                return false;
            }

            // Local system with its origin at the start point and axes from the object's X and Y
            // directions. In it the start point maps to the origin, so the later shifts are plain
            // offsets along local X or Y.
            var oldcs = new CoordinateSystem(objectGeometryData.StartPointTS, objectGeometryData.XDirTS,
                  objectGeometryData.YDirTS);
            var toOldCs = MatrixFactory.ToCoordinateSystem(oldcs);
            var start = toOldCs.Transform(objectGeometryData.StartPointTS);
            var end = toOldCs.Transform(objectGeometryData.EndPointTS);

            var moveSuccessful = false;

            // A missing key leaves moveSuccessful false, so the method returns false. A present
            // key whose value is not a bool makes the cast throw.
            if (ObjectSettings.Settings.ContainsKey("HandleChange") &&
                (bool)ObjectSettings.Settings["HandleChange"] == true)
            {
                // check if it is parametric or arbitrary profile.

                moveSuccessful = profileType == ProfileType.ArbitraryProfile
                    ? SetArbitraryObjectHandlePoints(objectGeometryData, toOldCs, ref start, ref end, xdim, ydim)
                    : SetParametricObjectHandlePoints(objectGeometryData, ref start, ref end);
            }

            if (!moveSuccessful)
            {
                return false;
            }

            var fromOldCs = MatrixFactory.FromCoordinateSystem(oldcs);
            objectGeometryData.StartPointTS = fromOldCs.Transform(start);
            objectGeometryData.EndPointTS = fromOldCs.Transform(end);

            return true;
        }

        #endregion

        #region private methods

        private static bool MoveHandlePoints(Vector extrusionVector, Vector ydirection, OrientationEnum profileOrientation)
        {
            // Angles are folded below into 0 to π/2, so an extrusion pointing down (π) counts like
            // one pointing up (0). Example: a beam along global X gives π/2, and a Y direction of
            // (0,0,1) gives 0, so both limits pass and the points move; a column along Z gives 0
            // and does not.
            var angleExtrusion = Math.Abs(extrusionVector.GetAngleBetween(new Vector(0, 0, 1)));
            var angleY = Math.Abs(ydirection.GetAngleBetween(new Vector(0, 0, 1)));

            // For vertical profiles the Y axis is expected to lie horizontal, so the angle is
            // measured from π/2: a horizontal Y axis (π/2) becomes 0.
            if (profileOrientation == OrientationEnum.Vertical) angleY = Math.Abs(angleY - Math.PI / 2);
            if (angleExtrusion > Math.PI / 2) angleExtrusion = Math.Abs(angleExtrusion - Math.PI);
            if (angleY > Math.PI / 2) angleY = Math.Abs(angleY - Math.PI);

            var shouldMove = angleExtrusion > AngleLimit && angleY < RotationLimit;

            return shouldMove;
        }

        private static bool SetParametricObjectHandlePoints(IfcObjectGeometryData objectGeometryData, ref Point startPoint, ref Point endPoint)
        {
            if (objectGeometryData == null)
            {
                return false;
            }
            // The half height comes from YDimension, not from the ydim given to the caller, and
            // its sign follows whether the Y axis points up or down in global Z. Example:
            // YDimension 300 with YDirTS.Z ≥ 0 adds 150 to both local Y values.
            if (objectGeometryData.YDirTS.Z >= 0)
            {
                startPoint.Y += objectGeometryData.YDimension / 2;
                endPoint.Y += objectGeometryData.YDimension / 2;
            }
            else
            {
                startPoint.Y -= objectGeometryData.YDimension / 2;
                endPoint.Y -= objectGeometryData.YDimension / 2;
            }

            return true;
        }

        private static bool SetArbitraryObjectHandlePoints(IfcObjectGeometryData objectGeometryData, Matrix matrix, ref Point startPoint, ref Point endPoint, double dimensionX, double dimensionY)
        {
            if (objectGeometryData == null || matrix == null)
            {
                return false;
            }

            if (objectGeometryData.PolygonPointsTS == null || objectGeometryData.PolygonPointsTS.Count < 3)
            {
                return false;
            }

            // Vertical profiles shift along local X by half of dimensionX, signed by XDirTS.Z; all
            // others shift along local Y by half of dimensionY, signed by YDirTS.Z.
            if (objectGeometryData.DetectedProfileGeometry != null &&
                objectGeometryData.DetectedProfileGeometry.Orientation == OrientationEnum.Vertical)
            {
                // vertical geometry shifting
                if (objectGeometryData.XDirTS.Z >= 0)
                {
                    startPoint.X += dimensionX / 2;
                    endPoint.X += dimensionX / 2;
                }
                else
                {
                    startPoint.X -= dimensionX / 2;
                    endPoint.X -= dimensionX / 2;
                }
            }
            else
            {
                // horizontal geometry shifting
                if (objectGeometryData.YDirTS.Z >= 0)
                {
                    startPoint.Y += dimensionY / 2;
                    endPoint.Y += dimensionY / 2;
                }
                else
                {
                    startPoint.Y -= dimensionY / 2;
                    endPoint.Y -= dimensionY / 2;
                }
            }

            return true;
        }

        #endregion
    }
}
