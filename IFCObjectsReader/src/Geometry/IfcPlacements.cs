/*
 * Turns IFC placement entities and a Tekla coordinate system into IfcTranslations frames,
 * multiplying every location coordinate by the caller's length factor. ReadGlobalPlacement climbs
 * a local placement's PlacementRelTo chain and, on the way back, folds each level's 2D or 3D axis
 * placement into one shared translations object through CalcToGlobal. Each axis reader starts from
 * a default frame with the origin at zero, Z along (0,0,1) and X along (1,0,0). It overwrites
 * whatever the entity supplies and passes the result to IfcTranslations.Set. ReadMappingPlacement
 * does the same for mapped-item operators and adds uniform or per-axis scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;
using Tekla.Technology.IfcLib;
using Point = Tekla.Structures.Geometry3d.Point;
using Vector = Tekla.Structures.Geometry3d.Vector;

namespace IFCObjectsReader.Geometry
{
    /// <summary>
    /// Static readers only; each one writes into a caller-owned IfcTranslations passed by ref and
    /// returns a success flag.
    /// </summary>
    public class IfcPlacements
    {
        /// <summary>
        /// Folds the whole placement chain into translations with CalcToGlobal, so the caller
        /// passes translations in the state it wants to build on. Recursion reaches the outermost
        /// parent first, so the root frame is applied before each child's relative frame.
        /// recursionLevel is only incremented and passed along. Returns false only when the
        /// placement passed in is null, because parents are entered only when non-null and the axis
        /// readers below return true on every path.
        /// </summary>
        public static bool ReadGlobalPlacement(IIfcLocalPlacement localPlacement, ref IfcTranslations translations, uint recursionLevel, double lengthfactor)
        {
            if (localPlacement != null)
            {
                IIfcObjectPlacement relTo = localPlacement.PlacementRelTo;
                if (relTo != null)
                {
                    // The explicit cast requires every parent placement to be an
                    // IIfcLocalPlacement.
                    if (!ReadGlobalPlacement((IIfcLocalPlacement)relTo, ref translations, ++recursionLevel, lengthfactor))
                    {
                        return false;
                    }
                }

                // A fresh frame holds just this level's relative placement, so CalcToGlobal can
                // combine it with the parents already accumulated.
                IfcTranslations translation = new IfcTranslations();
                IfcAxis2Placement rPlacement = localPlacement.RelativePlacement;
                if (rPlacement.type == IfcAxis2PlacementType.SelectType.IfcAxis2Placement2D)
                {
                    // No profile operators apply to an object placement. The placement's own
                    // entity type is passed, so the surface-extrusion rule in ReadAxis2Placement2D
                    // is checked against it.
                    if (!ReadAxis2Placement2D(rPlacement.sIfcAxis2Placement2D, null, ref translation, lengthfactor, localPlacement.ifcType))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!ReadAxis2Placement3D(rPlacement.sIfcAxis2Placement3D, ref translation, lengthfactor))
                    {
                        return false;
                    }
                }

                translations.CalcToGlobal(translation);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any part the entity omits keeps the default frame set up here.
        /// </summary>
        public static bool ReadAxis2Placement3D(IIfcAxis2Placement3D axis2Placement3D, ref IfcTranslations translations, double lengthfactor)
        {
            Point origin = new Point(0.0, 0.0, 0.0);
            Vector axisZ = new Vector(0.0, 0.0, 1.0);
            Vector axisX = new Vector(1.0, 0.0, 0.0);

            if (!ReadAxis2Placement3D2(axis2Placement3D, ref origin, ref axisZ, ref axisX, lengthfactor))
            {
                return false;
            }

            translations.Set(origin, axisZ, axisX);

            return true;
        }

        /// <summary>
        /// Builds a planar frame in which the Z axis is always (0,0,1) and the origin has Z = 0, so
        /// only the origin and the X direction come from the entity. Location coordinates are
        /// scaled and direction ratios are not: coordinates (2, 3) with factor 1000 give origin
        /// (2000, 3000, 0). A null placement leaves the default frame. Returns true on every path.
        /// </summary>
        public static bool ReadAxis2Placement2D(IIfcAxis2Placement2D axis2Placement2D, List<IIfcCartesianTransformationOperator2D> profileTransformationOperators, ref IfcTranslations translations, double lengthfactor, IfcEntityType ifcType)
        {
            Point origin = new Point(0.0, 0.0, 0.0);
            Vector axisX = new Vector(1.0, 0.0, 0.0);

            if (axis2Placement2D != null)
            {
                IIfcCartesianPoint location = axis2Placement2D.Location;
                if (location.Coordinates != null)
                {
                    List<IfcLengthMeasure> point = location.Coordinates;
                    origin = new Point(point[0].value * lengthfactor, point[1].value * lengthfactor, 0.0);
                }

                IIfcDirection refDirection = axis2Placement2D.RefDirection;
                if (refDirection != null && refDirection.DirectionRatios != null)
                {
                    // Sometimes the refDirection is set for a surface when normally we would have already calculated the refDirection from the underlying curve. Therefore we ignore the refDirection here.
                    if (ifcType != IfcEntityType.IfcSurfaceOfLinearExtrusion)
                    {
                        List<double> direction = refDirection.DirectionRatios;
                        axisX = new Vector(direction[0], direction[1], 0.0);
                    }
                }
            }

            // Each operator only shifts the origin by its scaled LocalOrigin, and its axes and
            // scale are not read. Shifts accumulate, so operators at (1, 0) and (0, 2) with factor
            // 1 move the origin by (1, 2).
            if (profileTransformationOperators != null)
            {
                foreach (IIfcCartesianTransformationOperator2D op in profileTransformationOperators)
                {
                    origin.X += op.LocalOrigin.Coordinates[0].value * lengthfactor;
                    origin.Y += op.LocalOrigin.Coordinates[1].value * lengthfactor;
                }
            }

            translations.Set(origin, new Vector(0.0, 0.0, 1.0), axisX);

            return true;
        }

        /// <summary>
        /// Replaces the origin only when coordinates exist, so a missing location keeps the
        /// caller's value. The axes are always overwritten and fall back to (0,0,1) and (1,0,0)
        /// when Axis or RefDirection is null. Direction ratios are copied as given, without
        /// normalizing. Returns true on every path.
        /// </summary>
        public static bool ReadAxis2Placement3D2(IIfcAxis2Placement3D axis2Placement3D, ref Point origin, ref Vector axisZ, ref Vector axisX, double lengthfactor)
        {
            IIfcCartesianPoint cartPoint = axis2Placement3D.Location;
            List<IfcLengthMeasure> coords = cartPoint.Coordinates;

            double px = 1.0;
            double py = 1.0;
            double pz = 1.0;

            if (cartPoint.Coordinates != null)
            {
                px = coords[0].value * lengthfactor;
                py = coords[1].value * lengthfactor;
                pz = coords[2].value * lengthfactor;
                origin = new Point(px, py, pz);
            }

            IIfcDirection axis = axis2Placement3D.Axis;
            if (axis != null)
            {
                List<double> direction = axis.DirectionRatios;
                double vx = direction[0];
                double vy = direction[1];
                double vz = direction[2];
                axisZ = new Vector(vx, vy, vz);
            }
            else
            {
                axisZ = new Vector(0.0, 0.0, 1.0);
            }

            IIfcDirection refDirection = axis2Placement3D.RefDirection;
            if (refDirection != null)
            {
                List<double> direction = refDirection.DirectionRatios;
                axisX = new Vector(direction[0], direction[1], direction[2]);
            }
            else
            {
                axisX = new Vector(1.0, 0.0, 0.0);
            }

            return true;
        }

        /// <summary>
        /// Scale defaults to 1 and, when set, applies to all three axes. The local named axisX
        /// holds Axis3, defaulting to (0,0,1), and the local named axisZ holds Axis1, defaulting to
        /// (1,0,0).
        /// </summary>
        public static bool ReadMappingPlacement(IIfcCartesianTransformationOperator3D mappingTarget, ref IfcTranslations translations, double lengthfactor)
        {
            Point origin = new Point(0.0, 0.0, 0.0);

            double sx = 1.0;
            double sy = 1.0;
            double sz = 1.0;
            if (mappingTarget.Scale.HasValue)
            {
                sx = mappingTarget.Scale.Value;
                sy = sx;
                sz = sx;
            }

            Vector axisX = new Vector(0.0, 0.0, 1.0);
            Vector axisY = new Vector(0.0, 1.0, 0.0);
            Vector axisZ = new Vector(1.0, 0.0, 0.0);

            IIfcCartesianPoint localOrigin = mappingTarget.LocalOrigin;
            if (localOrigin.Coordinates != null)
            {
                List<IfcLengthMeasure> coords = localOrigin.Coordinates;
                origin = new Point(coords[0].value * lengthfactor, coords[1].value * lengthfactor, coords[2].value * lengthfactor);
            }

            IIfcDirection axis3 = mappingTarget.Axis3;
            if (axis3 != null)
            {
                List<double> direction = axis3.DirectionRatios;
                axisX = new Vector(direction[0], direction[1], direction[2]);
            }

            IIfcDirection axis1 = mappingTarget.Axis1;
            if (axis1 != null && axis1.DirectionRatios != null)
            {
                List<double> direction = axis1.DirectionRatios;
                axisZ = new Vector(direction[0], direction[1], direction[2]);
            }

            // Non-uniform operators may override the second and third scales and supply Axis2. The
            // seven-argument Set then receives the axes in Axis1, Axis2, Axis3 order together with
            // the three scales.
            if (mappingTarget is IIfcCartesianTransformationOperator3DnonUniform)// Additional local axes
            {
                IIfcCartesianTransformationOperator3DnonUniform transformation = (IIfcCartesianTransformationOperator3DnonUniform)mappingTarget;
                if (transformation.Scale2.HasValue)
                {
                    sy = transformation.Scale2.Value;
                }

                if (transformation.Scale3.HasValue)
                {
                    sz = transformation.Scale3.Value;
                }

                IIfcDirection axis2 = mappingTarget.Axis2;
                if (axis2 != null && axis2.DirectionRatios != null)
                {
                    List<double> direction = axis2.DirectionRatios;
                    axisY = new Vector(direction[0], direction[1], direction[2]);
                }

                translations.Set(axisZ, axisY, axisX, origin, sx, sy, sz);
            }
            else
            {
                // In the uniform case Axis3 fills the Z slot of Set and Axis1 the X slot, each
                // multiplied by the scale. Scale 2 with the default axes gives (0,0,2) and
                // (2,0,0); Axis2 is not read.
                translations.Set(origin, axisX * sx, axisZ * sx);
            }
            return true;
        }

        /// <summary>
        /// A null coordSys, or a null origin or axis, leaves the default value. Normalize is called
        /// on the coordSys's own AxisX and AxisY objects before their components are copied. Z is
        /// the normalized cross product AxisX × AxisY, so X (1,0,0) and Y (0,1,0) give Z (0,0,1).
        /// </summary>
        public static bool ReadTSPositionPlacement(Tekla.Structures.Geometry3d.CoordinateSystem coordSys, ref IfcTranslations translations)
        {
            Point origin = new Point(0.0, 0.0, 0.0);
            Vector axisZ = new Vector(0.0, 0.0, 1.0);
            Vector axisX = new Vector(1.0, 0.0, 0.0);

            if (coordSys != null)
            {
                if (coordSys.Origin != null)
                {
                    origin = new Point(coordSys.Origin.X, coordSys.Origin.Y, coordSys.Origin.Z);
                }

                if (coordSys.AxisX != null)
                {
                    coordSys.AxisX.Normalize();
                    coordSys.AxisY.Normalize();
                    axisX = new Vector(coordSys.AxisX.X, coordSys.AxisX.Y, coordSys.AxisX.Z);
                }

                if (coordSys.AxisX != null && coordSys.AxisY != null)
                {
                    Vector unitZ = coordSys.AxisX.Cross(coordSys.AxisY);
                    unitZ.Normalize();
                    axisZ = new Vector(unitZ.X, unitZ.Y, unitZ.Z);
                }
            }

            translations.Set(origin, axisZ, axisX);

            return true;
        }
    }
}
