/*
 * Turns an IFC arbitrary closed profile, or a sectioned item's curve, into polygon points with two
 * parallel lists: a chamfer value and an arc end point for each point. Polylines add their points
 * with consecutive duplicates dropped. Trimmed circles and ellipses add their center as the point
 * that carries the arc, with a chamfer equal to the radius and signed by arc direction. Trimmed
 * lines add their base point, and the last one may project a closing point along its direction.
 * Composite curves are walked segment by segment, passing the previous segment's end point along.
 * Inner voids get their own three lists, and CheckChamferValues can later drop arc points that
 * form a near-zero-angle spike.
 */
using IFCObjectsReader.Data;
using IFCObjectsReader.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;
using Tekla.Technology.IfcLib;

namespace IFCObjectsReader.Geometry
{
    /// <summary>
    /// https://standards.buildingsmart.org/IFC/DEV/IFC4_2/FINAL/HTML/schema/ifcprofileresource/lexical/ifcarbitraryclosedprofiledef.htm
    /// </summary>
    public class IfcArbitraryProfilePointCalculator
    {
        public const byte MinimumDecimalPlacesForArcAngle = 4;

        public const double SmallAngleTolerance = 0.1;

        /// <summary>
        /// Set once by the constructor and only read afterwards; GetPolygonPoints uses it to choose
        /// between a sectioned item's curve and a profile's outer curve.
        /// </summary>
        private readonly ExtrusionItemParameters extrusionItemParameters;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="item">Source parameters</param>
        public IfcArbitraryProfilePointCalculator(ExtrusionItemParameters item)
        {
            extrusionItemParameters = item;
        }

        /// <summary>
        /// Calculate polygon points
        /// </summary>
        /// <param name="polygonPoints">Results of calculation</param>
        /// <param name="chamfers">Result chamfers</param>
        /// <param name="innerVoids">Results of calculation: inner curve voids</param>
        /// <param name="chamfersInnerVoids">Results of calculation: chamfers of inner curve voids</param>
        /// <returns>Calculation status</returns>
        public bool GetPolygonPoints(ref List<Point> polygonPoints, ref List<double> chamfers, ref List<Point> circleEndPoints,
            ref List<List<Point>> innerVoids, ref List<List<double>> chamfersInnerVoids, ref List<List<Point>> circleEndPointsInnerVoids,
            double lengthFactor, IfcSIUnitName angleUnit)
        {
            // The type test is false for null, so a null item falls through both checks to the
            // false result. A sectioned item supplies one curve and never yields inner voids.
            if (extrusionItemParameters is SectionedItemParameters)
            {
                CalculatePolygonPoints(ref polygonPoints, ref chamfers, ref circleEndPoints, ((SectionedItemParameters)extrusionItemParameters).Curve, lengthFactor, angleUnit);
                return polygonPoints.Count > 0;
            }

            if (extrusionItemParameters != null && extrusionItemParameters.Profile is IIfcArbitraryClosedProfileDef)
            {
                IIfcCurve outerCurve = ((IIfcArbitraryClosedProfileDef)extrusionItemParameters.Profile).OuterCurve;
                // The outer curve's results replace the caller's three lists rather than being
                // added to them.
                CalculatePolygonPoints(ref polygonPoints, ref chamfers, ref circleEndPoints, outerCurve, lengthFactor, angleUnit);

                // A profile without voids stops here and leaves the inner-void lists untouched.
                if (!(extrusionItemParameters.Profile is IIfcArbitraryProfileDefWithVoids arbitraryProfileDef))
                {
                    return polygonPoints.Count > 0;
                }

                // IIfcArbitraryProfileDefWithVoids
                // this is optional
                if (arbitraryProfileDef.InnerCurves != null && arbitraryProfileDef.InnerCurves.Count > 0)
                {
                    // Each inner curve gets fresh lists, and all three are appended together, so
                    // index k of innerVoids, chamfersInnerVoids and circleEndPointsInnerVoids
                    // always refers to the same inner curve.
                    foreach (IIfcCurve innerCurve in arbitraryProfileDef.InnerCurves)
                    {
                        List<Point> innerVoidPoints = new List<Point>();
                        List<double> innerChamfers = new List<double>();
                        List<Point> innerCircleEndPoints = new List<Point>();
                        CalculatePolygonPoints(ref innerVoidPoints, ref innerChamfers, ref innerCircleEndPoints, innerCurve, lengthFactor, angleUnit);
                        innerVoids.Add(innerVoidPoints);
                        chamfersInnerVoids.Add(innerChamfers);
                        circleEndPointsInnerVoids.Add(innerCircleEndPoints);
                    }
                }

                // Success depends only on the outer curve; an inner curve that gives no points
                // still adds an empty entry.
                return polygonPoints.Count > 0;
            }

            return false;
        }

        /// <summary>
        /// Check and remove (if possible) wrong chamfers
        /// </summary>
        /// <param name="polygonPoints">Polygon points</param>
        /// <param name="chamfers">Chamfers list</param>
        /// <returns>Always returns true</returns>
        public bool CheckChamferValues(List<Point> polygonPoints, List<double> chamfers)
        {
            // Missing or mismatched lists are left as they are; the method returns true in every
            // case, so the result carries no information.
            if (polygonPoints == null || chamfers == null || polygonPoints.Count != chamfers.Count)
            {
                return true;
            }

            // The loop bound is read again on each pass because removals shrink the lists.
            for (int i = 0; i < chamfers.Count; i++)
            {
                // Only points that carry an arc, with a non-zero chamfer, are candidates for
                // removal.
                if (chamfers[i] == 0)
                {
                    continue;
                }

                // Polygons with three or fewer points are never thinned, so a triangle keeps every
                // corner.
                if (!GetPreviousAndNextIndexes(chamfers.Count, i, out int previousIdx, out int nextIdx))
                {
                    continue;
                }

                // If the point is removed, both lists shrink together, so their indexes stay
                // aligned, and the point that moved into its index is checked next.
                if (!TryRemoveChamferPointWithSmallAngle(i, previousIdx, nextIdx, ref polygonPoints, ref chamfers))
                {
                    double dir = 1;
                    chamfers[i] *= dir;
                }
                else
                {
                    i--;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the cartesian point from the first of the first two trim entries that has one,
        /// since a trim may list a parameter value and a point in either order. Returns null when
        /// the list is null or neither entry holds a point.
        /// </summary>
        private static IIfcCartesianPoint GetCartesianPoint(List<IfcTrimmingSelect> trim)
        {
            if (trim == null)
            {
                return null;
            }

            if (trim.Count > 0 && trim[0].sIfcCartesianPoint != null)
            {
                return trim[0].sIfcCartesianPoint;
            }
            else if (trim.Count > 1 && trim[1].sIfcCartesianPoint != null)
            {
                return trim[1].sIfcCartesianPoint;
            }

            return null;
        }

        /// <summary>
        /// Adds whole turns until the angle reaches min, so a value already at or above min comes
        /// back unchanged; for example -5π/2 with min 0 and fullCircle 2π becomes -π/2, then 3π/2.
        /// </summary>
        private static double IncreaseAngleAboveMinimum(double angle, double min, double fullCircle)
        {
            // The arc angle can be many values depending on what trim option is used. If it's below the minimum we need to bring it up
            double newAngle = angle;
            while (newAngle < min)
            {
                newAngle += fullCircle;
            }

            return newAngle;
        }

        private static double RadToDeg(double rad)
        {
            return (rad * 180) / Math.PI;
        }

        /// <summary>
        /// For example, 90 becomes π/2, about 1.5708.
        /// </summary>
        private static double DegToRad(double deg)
        {
            return (deg * Math.PI) / 180;
        }

        /// <summary>
        /// Reads start and end parameters from the first entries of Trim1 and Trim2, and falls back
        /// to the second entries when either first entry has no parameter value. The result always
        /// holds two items, start then end. It is {0, 0} when Trim2 is null or empty or no
        /// parameter pair is found, and later code reads that as no angle information. When Trim2
        /// has entries, Trim1 is expected to have at least as many.
        /// </summary>
        private static List<double> GetTrimmedCurveTrimValues(IIfcTrimmedCurve trimmedCurve)
        {
            double startAngle = 0;
            double endAngle = 0;

            List<IfcTrimmingSelect> trim1 = trimmedCurve.Trim1;
            List<IfcTrimmingSelect> trim2 = trimmedCurve.Trim2;

            if (trim2 != null && trim2.Count > 0)
            {
                IfcTrimmingSelect startSelect = trim1[0];
                IfcTrimmingSelect endSelect = trim2[0];
                IfcParameterValue startParam = startSelect.sIfcParameterValue;
                IfcParameterValue endParam = endSelect.sIfcParameterValue;
                if (startParam == null || endParam == null)
                {
                    if (trim1.Count > 1 && trim2.Count > 1)
                    {
                        IfcTrimmingSelect startDirSelect = trim1[1];
                        IfcTrimmingSelect endDirSelect = trim2[1];
                        startParam = startDirSelect.sIfcParameterValue;
                        endParam = endDirSelect.sIfcParameterValue;
                    }
                }

                if (startParam == null || endParam == null)
                {
                    return new List<double> { 0, 0 };
                }

                // Values are taken as given, in whatever unit angleUnit names; no conversion
                // happens here.
                startAngle = startParam.value;
                endAngle = endParam.value;
            }

            return new List<double> { startAngle, endAngle };
        }

        /// <summary>
        /// Works out where a trimmed circle ends. With a cartesian master representation it returns
        /// the Trim2 point. Otherwise it treats the end parameter as an angle from RefDirection and
        /// places a point on the circle. For example, center (10, 0), radius 5, no RefDirection and
        /// an end parameter of 90 in degrees give π/2 and the point (10, 5).
        /// </summary>
        private static IIfcCartesianPoint GetCircleEndPoint(IIfcTrimmedCurve trimmedCurve, IfcSIUnitName angleUnit, List<IIfcCartesianPoint> points)
        {
            if (trimmedCurve.MasterRepresentation == IfcTrimmingPreference.CARTESIAN)
            {
                return GetCartesianPoint(trimmedCurve.Trim2);
            }

            double endAngle = GetTrimmedCurveTrimValues(trimmedCurve).Last();
            // Shouldn't matter if we use 3d placement or 2d placement because we are only working in the XY plane
            IIfcCircle basisCircle = trimmedCurve.BasisCurve as IIfcCircle;
            // Ellipses reach this method too, and outside the cartesian case they get a null end
            // point.
            if (basisCircle == null)
            {
                return null;
            }

            // The 2D placement is used when present; the 3D placement is read only when the 2D one
            // is absent.
            IIfcCartesianPoint location = basisCircle.Position.sIfcAxis2Placement2D != null ? basisCircle.Position.sIfcAxis2Placement2D.Location
                                                : basisCircle.Position.sIfcAxis2Placement3D.Location;

            IIfcDirection refDir = basisCircle.Position.sIfcAxis2Placement2D != null ? basisCircle.Position.sIfcAxis2Placement2D.RefDirection
                                      : basisCircle.Position.sIfcAxis2Placement3D.RefDirection;

            // RefDirection sets where angle zero lies on the circle, and it is moved into [0, 2π).
            // For example, RefDirection (0, -1) gives Atan2 = -π/2, which becomes 3π/2. Without a
            // RefDirection the x axis (1, 0) is meant, so angle zero.
            double startAngle = refDir == null ? 0 : IncreaseAngleAboveMinimum(Math.Atan2(refDir.DirectionRatios[1], refDir.DirectionRatios[0]), 0, 2 * Math.PI); // start angle is (Cos(θ), Sin(θ))

            // Convert the arc end angle to radians so trig functions will work correctly
            if (angleUnit != IfcSIUnitName.RADIAN)
            {
                endAngle = DegToRad(endAngle);
            }

            // Adding the RefDirection angle turns the parameter, which is measured from the
            // circle's own axis, into an angle from the x axis.
            double totalEndAngle = startAngle + endAngle;
            double circleRadius = basisCircle.Radius.value;
            // The offset lies in the XY plane, and the returned point keeps no Z.
            Point endPointFromCenter = new Point(Math.Cos(totalEndAngle) * circleRadius, Math.Sin(totalEndAngle) * circleRadius, 0);

            // Add the center point to get closer to an absolute point
            return new CalculatedCartesianPoint(location.Coordinates[0].value + endPointFromCenter.X,
                location.Coordinates[1].value + endPointFromCenter.Y);
        }

        /// <summary>
        /// An arc end point worked out here, so the circle's own center in the file stays as it is.
        /// </summary>
        private class CalculatedCartesianPoint : IIfcCartesianPoint
        {
            /// <summary>
            /// Only X and Y are stored, so Coordinates has two entries, like the 2D profile points
            /// around it.
            /// </summary>
            public CalculatedCartesianPoint(double x, double y)
            {
                Coordinates = new List<IfcLengthMeasure> { new IfcLengthMeasure(x), new IfcLengthMeasure(y) };
            }

            public List<IfcLengthMeasure> Coordinates { get; }

            /// <summary>
            /// A computed point has no entity in the file, so it has no id.
            /// </summary>
            public EntityId id => null;

            public IfcEntityType ifcType => IfcEntityType.IfcCartesianPoint;
        }

        /// <summary>
        /// Fills the three parallel lists for one curve. Every helper adds one chamfer and one
        /// end-point entry with each point, so index i in polygonPoints, chamfers and
        /// circleEndPoints describes the same vertex. Curve types other than polyline, line and
        /// composite curve give empty lists.
        /// </summary>
        private void CalculatePolygonPoints(ref List<Point> polygonPoints, ref List<double> chamfers, ref List<Point> circleEndPoints, IIfcCurve curve, double lengthFactor, IfcSIUnitName angleUnit)
        {
            List<IIfcCartesianPoint> points = new List<IIfcCartesianPoint>();
            IIfcVector lastVector = null;
            double lastLength = 0;
            // The caller's lists are replaced, not cleared, so any list the caller held before is
            // not the one that gets filled.
            chamfers = new List<double>();
            circleEndPoints = new List<Point>();

            if (curve is IIfcPolyline)
            {
                GetPolyLinePoints((IIfcPolyline)curve, lengthFactor, ref points, ref chamfers, ref circleEndPoints);
            }
            else if (curve is IIfcLine)
            {
                GetLinePoint((IIfcLine)curve, ref points, ref chamfers, ref circleEndPoints);
            }
            else if (curve is IIfcCompositeCurve)
            {
                GetCompositeCurvePoints((IIfcCompositeCurve)curve, ref points, ref lastVector, ref lastLength, ref chamfers, ref circleEndPoints, lengthFactor, angleUnit);
            }

            // lengthFactor is not passed on here; within this class it only scales duplicate
            // checks and chamfer sizes.
            polygonPoints = Tools.Tools.ConverCartesianPoints(points);

            // lastVector is set only by a trimmed line segment with a non-cartesian
            // representation, and the latest such segment wins; that segment also added its base
            // point, so the list is not empty here.
            if (lastVector != null)
            {
                Point lastPoint = polygonPoints[polygonPoints.Count - 1];
                // The closing point is the last point moved by lastLength along the direction
                // ratios as given, without normalizing them. For example, last point (0, 0),
                // direction (1, 0) and length 3 give (3, 0, 0); a 2D direction leaves Z at 0.
                polygonPoints.Add(new Point
                {
                    X = lastPoint.X + (lastVector.Orientation.DirectionRatios[0] * lastLength),
                    Y = lastPoint.Y + (lastVector.Orientation.DirectionRatios[1] * lastLength),
                    Z = lastVector.Orientation.DirectionRatios.Count >= 3 ? lastPoint.Z + (lastVector.Orientation.DirectionRatios[2] * lastLength) : 0
                });
                // A projected end point is a plain corner, so it carries no arc and no end point.
                chamfers.Add(0);
                circleEndPoints.Add(null);
            }
        }

        /// <summary>
        /// Points within tolerance of the point the list currently ends with are dropped. That
        /// includes a first polyline point that repeats the previous segment's last point, so a
        /// shared vertex is not stored twice.
        /// </summary>
        private void GetPolyLinePoints(IIfcPolyline polyline, double lengthFactor, ref List<IIfcCartesianPoint> points, ref List<double> chamfers, ref List<Point> circleEndPoints)
        {
            if (polyline == null || points == null || chamfers == null)
            {
                return;
            }

            foreach (IIfcCartesianPoint point in polyline.Points)
            {
                if (points.Count == 0 || !CartesianPointsAreSame(lengthFactor, point, points[points.Count - 1]))
                {
                    points.Add(point);
                    chamfers.Add(0);
                    circleEndPoints.Add(null);
                }
            }
        }

        /// <summary>
        /// An unbounded line adds only its base point.
        /// </summary>
        private void GetLinePoint(IIfcLine line, ref List<IIfcCartesianPoint> points, ref List<double> chamfers, ref List<Point> circleEndPoints)
        {
            if (line == null || points == null || chamfers == null)
            {
                return;
            }

            points.Add(line.Pnt);
            chamfers.Add(0);
            circleEndPoints.Add(null);
        }

        /// <summary>
        /// A cartesian trim adds its start point, plus the previous segment's end when the two do
        /// not meet, and passes its Trim2 point on as lastPoint. For example, a previous end of (0,
        /// 0) and Trim1 (5, 0) add (0, 0) and then (5, 0). A parameter trim adds the base point and
        /// records the direction and trim length so CalculatePolygonPoints can project the end.
        /// </summary>
        private void GetLinePoint(IIfcTrimmedCurve trimmedCurve, double lengthFactor, ref IIfcCartesianPoint lastPoint, ref IIfcVector lastVector, ref double lastLength, ref List<IIfcCartesianPoint> points, ref List<double> chamfers, ref List<Point> circleEndPoints)
        {
            if (trimmedCurve == null || !(trimmedCurve.BasisCurve is IIfcLine))
            {
                return;
            }

            IIfcLine basisLine = trimmedCurve.BasisCurve as IIfcLine;
            if (trimmedCurve.MasterRepresentation == IfcTrimmingPreference.CARTESIAN)
            {
                IIfcCartesianPoint pointTrim1 = GetCartesianPoint(trimmedCurve.Trim1);
                // When lastPoint is null the comparison reports the points as the same, so no gap
                // point is added when there is no previous end.
                if (!CartesianPointsAreSame(lengthFactor, lastPoint, pointTrim1))
                {
                    points.Add(lastPoint);
                    chamfers.Add(0);
                    circleEndPoints.Add(null);
                }

                lastPoint = GetCartesianPoint(trimmedCurve.Trim2);
                points.Add(pointTrim1);
                chamfers.Add(0);
                circleEndPoints.Add(null);
                return;
            }

            // lastPoint is left as it was in this branch.
            points.Add(basisLine.Pnt);
            chamfers.Add(0);
            circleEndPoints.Add(null);

            // Any exception while reading Trim2, such as an empty list or a missing parameter
            // value, clears lastVector so no end point is projected.
            try
            {
                lastVector = basisLine.Dir;
                lastLength = trimmedCurve.Trim2[0].sIfcParameterValue.value;
            }
            catch
            {
                lastVector = null;
            }
        }

        /// <summary>
        /// Handles an elliptic arc like a circular one: the ellipse center is the point that
        /// carries the arc, sized by SemiAxis2. Only a 2D placement is read.
        /// </summary>
        private void GetEllipsePoint(IIfcTrimmedCurve trimmedCurve, double lengthFactor, IfcSIUnitName angleUnit, ref IIfcCartesianPoint lastPoint, ref List<IIfcCartesianPoint> points, ref List<double> chamfers, ref List<Point> circleEndPoints)
        {
            if (trimmedCurve == null || !(trimmedCurve.BasisCurve is IIfcEllipse))
            {
                return;
            }

            IIfcEllipse basisEllipse = trimmedCurve.BasisCurve as IIfcEllipse;
            if (trimmedCurve.MasterRepresentation == IfcTrimmingPreference.CARTESIAN)
            {
                IIfcCartesianPoint pointTrim1 = GetCartesianPoint(trimmedCurve.Trim1);
                // In the cartesian case the previous end is added when it does not meet Trim1, and
                // Trim1 is added once a previous end is known.
                if (!CartesianPointsAreSame(lengthFactor, lastPoint, pointTrim1))
                {
                    points.Add(lastPoint);
                    chamfers.Add(0);
                    circleEndPoints.Add(null);
                }

                if (lastPoint != null)
                {
                    points.Add(pointTrim1);
                    chamfers.Add(0);
                    circleEndPoints.Add(null);
                }

                // lastPoint moves to the Trim2 point here, before the direction check below, which
                // therefore receives that point.
                lastPoint = GetCartesianPoint(trimmedCurve.Trim2);
            }

            // the points in this curve type must be on a 2d plane.
            IIfcCartesianPoint point = basisEllipse.Position.sIfcAxis2Placement2D.Location;
            points.Add(point);

            IIfcDirection refDir = basisEllipse.Position.sIfcAxis2Placement2D.RefDirection;
            IIfcCartesianPoint endCirclePoint = GetCircleEndPoint(trimmedCurve, angleUnit, points);
            bool wrongSign = false;
            chamfers.Add(GetChamferValue(trimmedCurve, lengthFactor, angleUnit, CheckChamferDirection(trimmedCurve, angleUnit, point, lastPoint, refDir, endCirclePoint, out wrongSign)));
            // An ellipse never records an arc end point, only a null that keeps the lists aligned.
            circleEndPoints.Add(null);
        }

        /// <summary>
        /// A circular arc adds its center as the vertex that carries the arc, with a chamfer of the
        /// radius times lengthFactor signed by CheckChamferDirection. Afterwards lastPoint is the
        /// arc's computed or cartesian end, and the next segment compares its start against it.
        /// </summary>
        private void GetCirclePoint(IIfcTrimmedCurve trimmedCurve, double lengthFactor, IfcSIUnitName angleUnit, ref IIfcCartesianPoint lastPoint, ref List<IIfcCartesianPoint> points, ref List<double> chamfers, ref List<Point> circleEndPoints)
        {
            if (trimmedCurve == null || !(trimmedCurve.BasisCurve is IIfcCircle))
            {
                return;
            }

            IIfcCircle basisCircle = trimmedCurve.BasisCurve as IIfcCircle;
            if (trimmedCurve.MasterRepresentation == IfcTrimmingPreference.CARTESIAN)
            {
                IIfcCartesianPoint pointTrim1 = GetCartesianPoint(trimmedCurve.Trim1);
                // If the previous end and Trim1 differ, the previous end is added as a corner and
                // Trim1 becomes the arc start for the direction check; Trim1 is then added too.
                // With no previous end, nothing is added before the center.
                if (!CartesianPointsAreSame(lengthFactor, lastPoint, pointTrim1))
                {
                    points.Add(lastPoint);
                    chamfers.Add(0);
                    circleEndPoints.Add(null);
                    lastPoint = pointTrim1;
                }

                if (lastPoint != null)
                {
                    points.Add(pointTrim1);
                    chamfers.Add(0);
                    circleEndPoints.Add(null);
                }
            }

            IIfcCartesianPoint location = basisCircle.Position.sIfcAxis2Placement2D != null ? basisCircle.Position.sIfcAxis2Placement2D.Location
                : basisCircle.Position.sIfcAxis2Placement3D.Location;
            points.Add(location);
            IIfcDirection refDir = basisCircle.Position.sIfcAxis2Placement2D != null ? basisCircle.Position.sIfcAxis2Placement2D.RefDirection
                : basisCircle.Position.sIfcAxis2Placement3D.RefDirection;
            IIfcCartesianPoint endCirclePoint = GetCircleEndPoint(trimmedCurve, angleUnit, points);
            bool wrongSign = false;
            // For example, radius 0.05 and lengthFactor 1000 give a chamfer of 50, or -50 when the
            // direction check returns false.
            chamfers.Add(GetChamferValue(trimmedCurve, lengthFactor, angleUnit, CheckChamferDirection(trimmedCurve, angleUnit, location, lastPoint, refDir, endCirclePoint, out wrongSign)));
            lastPoint = endCirclePoint;
            // An end point is recorded only when it is known and start and end directions differ.
            // Otherwise null keeps the lists aligned.
            if (!wrongSign && lastPoint != null && lastPoint.Coordinates[0] != null && lastPoint.Coordinates[1] != null)
            {
                circleEndPoints.Add(new Point(lastPoint.Coordinates[0].value, lastPoint.Coordinates[1].value, 0));
            }
            else
            {
                circleEndPoints.Add(null);
            }
        }

        /// <summary>
        /// Chooses the chamfer sign from SenseAgreement and flips it depending on how the start
        /// direction, from the center to lastPoint, relates to the end direction, from the center
        /// to nextPoint. The out value same is set only when the two directions coincide.
        /// </summary>
        private bool CheckChamferDirection(IIfcTrimmedCurve trimmedCurve, IfcSIUnitName angleUnit, IIfcCartesianPoint curveCenter, IIfcCartesianPoint lastPoint, IIfcDirection refDir, IIfcCartesianPoint nextPoint, out bool same)
        {
            same = false;
            var fullCircle = angleUnit == IfcSIUnitName.RADIAN ? 2 * Math.PI : 360;
            // A missing SenseAgreement counts as false.
            bool returnValue = trimmedCurve.SenseAgreement.HasValue && trimmedCurve.SenseAgreement.Value;
            var trimValues = GetTrimmedCurveTrimValues(trimmedCurve);
            var startAngle = trimValues.First();
            var endAngle = trimValues.Last();
            // TOLERANCE is taken as radians and scaled by 180/π for degrees; for example, 0.001
            // becomes about 0.0573.
            var tolerance = angleUnit == IfcSIUnitName.RADIAN ? Tools.Tools.TOLERANCE : Tools.Tools.TOLERANCE * 180 / Math.PI;
            // A start at or above a full turn drops by one turn. Otherwise the start is kept when
            // a non-zero end lies above it, and is replaced by fullCircle minus the start when no
            // such end does. In degrees, start 360 becomes 0, start 90 with end 180 stays 90, and
            // start 270 with end 90 becomes 90.
            if (startAngle != 0)
            {
                startAngle = startAngle > fullCircle || Math.Abs(startAngle - fullCircle) < tolerance ? startAngle - fullCircle :
                    endAngle != 0 && endAngle > startAngle ? startAngle : fullCircle - startAngle;
            }

            // An end at or above a full turn drops by one turn, so 400 degrees becomes 40.
            if (endAngle != 0)
            {
                endAngle = endAngle > fullCircle || Math.Abs(endAngle - fullCircle) < tolerance ? endAngle - fullCircle : endAngle;
            }

            // Without a known start point, only SenseAgreement decides the sign.
            if (lastPoint == null)
            {
                return returnValue;
            }

            // Without a RefDirection the x axis (1, 0) is meant.
            Vector refVector = refDir == null ? new Vector(1, 0, 0) : new Vector(refDir.DirectionRatios[0], refDir.DirectionRatios[1], 0);
            Vector lastVector = new Vector(lastPoint.Coordinates[0].value - curveCenter.Coordinates[0].value, lastPoint.Coordinates[1].value - curveCenter.Coordinates[1].value, 0);
            lastVector.Normalize(1);

            // With no end point, the sign flips only when the start direction points opposite to
            // RefDirection, so that the two vectors sum to nearly zero.
            if (nextPoint == null)
            {
                if (IfcObjectReaderGeometryTool.GetVectorLength(new Vector(refVector + lastVector)) < Tools.Tools.TOLERANCE)
                {
                    return !returnValue;
                }

                return returnValue;
            }
            else
            {
                Vector nextVector = new Vector(nextPoint.Coordinates[0].value - curveCenter.Coordinates[0].value, nextPoint.Coordinates[1].value - curveCenter.Coordinates[1].value, 0);
                nextVector.Normalize(1);
                // When start and end point the same way, the sign is kept and same tells the
                // caller.
                if (Point.AreEqual(lastVector, nextVector))
                {
                    same = true;
                    return returnValue;
                }

                // Opposite directions, a half circle, flip the sign.
                if (IfcObjectReaderGeometryTool.GetVectorLength(new Vector(lastVector + nextVector)) < Tools.Tools.TOLERANCE)
                {
                    return !returnValue;
                }

                // Without trim angles, the turn from start to end decides: a positive Z in the
                // cross product means a counter-clockwise turn in XY, which keeps the sign.
                if (startAngle == 0 && endAngle == 0)
                {
                    Vector cross = Vector.Cross(lastVector, nextVector);
                    cross.Normalize(1);
                    if (cross.Z > 0)
                    {
                        return returnValue;
                    }

                    return !returnValue;
                }

                // XY plane angle calculate
                double angle = Math.Acos(Vector.Dot(lastVector, nextVector) / (Math.Sqrt(Math.Pow(lastVector.X, 2) + Math.Pow(lastVector.Y, 2)) *
                    Math.Sqrt(Math.Pow(nextVector.X, 2) + Math.Pow(nextVector.Y, 2))));
                // Acos gives a value in [0, π], converted to degrees when the trims are in
                // degrees.
                angle = angleUnit != IfcSIUnitName.RADIAN ? angle * 180 / Math.PI : angle;

                // For example, directions (1, 0) and (0, 1) give 90 degrees. Trims of 90 and 180
                // match that and keep the sign, while trims of 0 and 270 do not match and flip it.
                if (Math.Abs(angle - Math.Abs(endAngle - startAngle)) < tolerance)
                {
                    return returnValue;
                }

                return !returnValue;
            }
        }

        /// <summary>
        /// Walks the segments in order and shares lastPoint between them, so each segment knows
        /// where the previous one ended. Segment types other than polyline and trimmed curve, and
        /// trimmed curves on other bases, add nothing.
        /// </summary>
        private void GetCompositeCurvePoints(IIfcCompositeCurve compositeCurve, ref List<IIfcCartesianPoint> polygonPoints, ref IIfcVector lastVector, ref double lastLength, ref List<double> chamfers, ref List<Point> circleEndPoints, double lengthFactor, IfcSIUnitName angleUnit)
        {
            if (compositeCurve == null || polygonPoints == null || chamfers == null)
            {
                return;
            }

            List<IIfcCompositeCurveSegment> segments = compositeCurve.Segments;
            IIfcCartesianPoint lastPoint = null;
            // With more than one segment, lastPoint starts at the end of the final segment, so the
            // first segment's start is compared with the point that closes the loop. A single
            // segment starts with no previous end.
            if (segments.Count > 1)
            {
                lastPoint = GetLastPointFromSegment(segments.Last(), angleUnit, polygonPoints);
            }

            foreach (IIfcCompositeCurveSegment segment in segments)
            {
                if (segment.ParentCurve.ifcType == IfcCurveType.POLYLINE)
                {
                    IIfcPolyline polylineSegment = (IIfcPolyline)segment.ParentCurve;
                    GetPolyLinePoints(polylineSegment, lengthFactor, ref polygonPoints, ref chamfers, ref circleEndPoints);
                    // The next segment compares its start with the last point kept in the list.
                    lastPoint = polygonPoints[polygonPoints.Count - 1];
                }
                else if (segment.ParentCurve.ifcType == IfcCurveType.TRIMMED_CURVE)
                {
                    IIfcTrimmedCurve trimmedCurveSegment = (IIfcTrimmedCurve)segment.ParentCurve;
                    IIfcEllipse ellipse = trimmedCurveSegment.BasisCurve as IIfcEllipse;
                    IIfcCircle circle = trimmedCurveSegment.BasisCurve as IIfcCircle;
                    IIfcLine line = trimmedCurveSegment.BasisCurve as IIfcLine;
                    if (ellipse != null)
                    {
                        GetEllipsePoint(trimmedCurveSegment, lengthFactor, angleUnit, ref lastPoint, ref polygonPoints, ref chamfers, ref circleEndPoints);
                    }
                    else if (circle != null)
                    {
                        GetCirclePoint(trimmedCurveSegment, lengthFactor, angleUnit, ref lastPoint, ref polygonPoints, ref chamfers, ref circleEndPoints);
                    }
                    else if (line != null)
                    {
                        GetLinePoint(trimmedCurveSegment, lengthFactor, ref lastPoint, ref lastVector, ref lastLength, ref polygonPoints, ref chamfers, ref circleEndPoints);
                    }
                }
            }
        }

        /// <summary>
        /// Returns where a segment ends, used to seed lastPoint. That is the last polyline point,
        /// the computed or cartesian end of a circular arc, a line's Trim2 point or base point, or
        /// an ellipse's center; anything else gives null.
        /// </summary>
        private IIfcCartesianPoint GetLastPointFromSegment(IIfcCompositeCurveSegment segment, IfcSIUnitName angleUnit, List<IIfcCartesianPoint> points)
        {
            IIfcPolyline polyline = segment.ParentCurve as IIfcPolyline;
            IIfcTrimmedCurve trim = segment.ParentCurve as IIfcTrimmedCurve;

            if (polyline != null)
            {
                return polyline.Points.Last();
            }

            if (trim != null)
            {
                IIfcEllipse ellipse = trim.BasisCurve as IIfcEllipse;
                IIfcCircle circle = trim.BasisCurve as IIfcCircle;
                IIfcLine line = trim.BasisCurve as IIfcLine;
                if (ellipse != null)
                {
                    return ellipse.Position.sIfcAxis2Placement2D.Location;
                }
                else if (circle != null)
                {
                    return GetCircleEndPoint(trim, angleUnit, points);
                }
                else if (line != null)
                {
                    if (trim.MasterRepresentation == IfcTrimmingPreference.CARTESIAN)
                    {
                        return GetCartesianPoint(trim.Trim2);
                    }

                    return line.Pnt;
                }
            }

            return null;
        }

        /// <summary>
        /// Compares X and Y only, scaling each difference by lengthFactor before testing it against
        /// TOLERANCE; with lengthFactor 1000, coordinates 0.00001 apart differ by 0.01. A null
        /// first point counts as the same as anything, while a null second point against a non-null
        /// first counts as different.
        /// </summary>
        private bool CartesianPointsAreSame(double lengthFactor, IIfcCartesianPoint point1, IIfcCartesianPoint point2)
        {
            if (point1 == null)
            {
                return true;
            }

            if (point2 != null)
            {
                if (Math.Abs((point1.Coordinates[0].value - point2.Coordinates[0].value) * lengthFactor) < Tools.Tools.TOLERANCE &&
                Math.Abs((point1.Coordinates[1].value - point2.Coordinates[1].value) * lengthFactor) < Tools.Tools.TOLERANCE)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The chamfer is SemiAxis2 for an ellipse or the radius for a circle, times lengthFactor
        /// and made positive, then negated when chamferSign is false. It stays 0 when
        /// SenseAgreement is missing or the first Trim1 entry is neither a parameter value nor a
        /// cartesian point. Trim1 needs at least one entry.
        /// </summary>
        private double GetChamferValue(IIfcTrimmedCurve trimmedCurve, double lengthFactor, IfcSIUnitName angleUnit, bool chamferSign)
        {
            double chamfer = 0;
            if (trimmedCurve.BasisCurve is IIfcEllipse)
            {
                IIfcEllipse basisEllipse = (IIfcEllipse)trimmedCurve.BasisCurve;
                IfcTrimmingSelect trimStart = trimmedCurve.Trim1[0];
                if (trimmedCurve.SenseAgreement.HasValue)
                {
                    if (trimStart.type == IfcTrimmingSelectType.SelectType.IfcTrimmingSelect_IfcParameterValue || trimStart.type == IfcTrimmingSelectType.SelectType.IfcCartesianPoint)
                    {
                        chamfer = Math.Abs(basisEllipse.SemiAxis2.value * lengthFactor);
                    }
                }
            }

            if (trimmedCurve.BasisCurve is IIfcCircle)
            {
                IIfcCircle basisCircle = (IIfcCircle)trimmedCurve.BasisCurve;
                IfcTrimmingSelect trimStart = trimmedCurve.Trim1[0];
                if (trimmedCurve.SenseAgreement.HasValue)
                {
                    if (trimStart.type == IfcTrimmingSelectType.SelectType.IfcTrimmingSelect_IfcParameterValue || trimStart.type == IfcTrimmingSelectType.SelectType.IfcCartesianPoint)
                    {
                        chamfer = Math.Abs(basisCircle.Radius.value * lengthFactor);
                    }
                }
            }

            if (!chamferSign)
            {
                chamfer = -chamfer;
            }

            return chamfer;
        }

        /// <summary>
        /// Removes the vertex at currentIdx from both lists when the directions to its two
        /// neighbours are less than one degree apart, so the outline runs out to the vertex and
        /// straight back. For example, vertex (0, 0) with neighbours (10, 0) and (10, 0.1) gives
        /// about 0.57 degrees and is removed. Out-of-range indexes leave the lists unchanged.
        /// </summary>
        private bool TryRemoveChamferPointWithSmallAngle(int currentIdx, int firstIdx, int secondIdx, ref List<Point> polygonPoints, ref List<double> chamfers)
        {
            if (currentIdx < polygonPoints.Count && currentIdx < chamfers.Count && firstIdx < polygonPoints.Count && secondIdx < polygonPoints.Count)
            {
                // https://stackoverflow.com/a/15230175
                Vector firstVector = new Vector(polygonPoints[firstIdx] - polygonPoints[currentIdx]);
                Vector secondVector = new Vector(polygonPoints[secondIdx] - polygonPoints[currentIdx]);
                double angleBetweenVectors = firstVector.GetAngleBetween(secondVector) * 180 / Math.PI;
                if (angleBetweenVectors < 1)
                {
                    polygonPoints.RemoveAt(currentIdx);
                    chamfers.RemoveAt(currentIdx);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gives the neighbours of currentIdx with wrap-around: for count 5, index 0 has neighbours
        /// 4 and 1, and index 4 has 3 and 0. With count 3 or less, or an index out of range, both
        /// are -1 and the result is false.
        /// </summary>
        private bool GetPreviousAndNextIndexes(int count, int currentIdx, out int previousIdx, out int nextIdx)
        {
            if (count > 3 && currentIdx < count && currentIdx >= 0)
            {
                if (currentIdx == 0)
                {
                    previousIdx = count - 1;
                }
                else
                {
                    previousIdx = currentIdx - 1;
                }

                if (currentIdx == count - 1)
                {
                    nextIdx = 0;
                }
                else
                {
                    nextIdx = currentIdx + 1;
                }

                return true;
            }

            previousIdx = -1;
            nextIdx = -1;
            return false;
        }
    }
}
