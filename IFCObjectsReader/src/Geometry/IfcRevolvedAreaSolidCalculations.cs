/*
 * Computes two points on the arc swept by a revolved area solid: the end point after the given
 * angle and a point at half that angle. CalculatePoints first classifies the revolution axis by
 * its dominant coordinate. It then takes the radius as the start-to-center offset along one
 * coordinate and shifts both angles according to which side of the center the start lies. Finally
 * it evaluates a circle in the plane normal to that axis. Results are kept in read-only properties
 * that only CalculatePoints sets.
 */
using System;
using Tekla.Structures.Geometry3d;

namespace IFCObjectsReader.Geometry
{
    /// <summary>
    /// Keeps the results of the last CalculatePoints call between calls.
    /// </summary>
    public class IfcRevolvedAreaSolidCalculations
    {
        public Point ArcPoint { get; private set; }
        public Point LastPoint { get; private set; }
        /// <summary>
        /// Offset along a single coordinate, or 0 when the axis is None or a point is null.
        /// </summary>
        public double Radius { get; private set; }
        public AxisDirection AxisDir { get; private set; }
        
        /// <summary>
        /// The axis is classified first because both the radius and the angle shifts depend on it.
        /// With a None axis no point is computed, and ArcPoint and LastPoint keep their previous
        /// values, which are null on a new instance. Example: axis (0,1,0), center X 0, start (5,
        /// y, z) and angle π/2 give radius 5, angle 3π/2 and centerAngle 7π/4. LastPoint is then
        /// (0, y, −5) and ArcPoint about (3.54, y, −3.54).
        /// </summary>
        public void CalculatePoints(Point startPoint, Point centerPoint, Vector axis, double angle)
        {
            AxisDir = GetAxisDirection(axis);
            Radius = CalculateRadius(startPoint, centerPoint, AxisDir);
            double centerAngle = 0;
            CalculateAngles(startPoint, centerPoint, AxisDir, ref angle, ref centerAngle);

            switch (AxisDir)
            {
                case AxisDirection.None:
                    break;
                case AxisDirection.XPositive:
                case AxisDirection.XNegative:
                    LastPoint = CalculateLastPointForXAxisCurve(startPoint, centerPoint, Radius, angle);
                    ArcPoint = CalculateLastPointForXAxisCurve(startPoint, centerPoint, Radius, centerAngle);
                    break;
                case AxisDirection.YPositive:
                case AxisDirection.YNegative:
                    LastPoint = CalculateLastPointForYAxisCurve(startPoint, centerPoint, Radius, angle);
                    ArcPoint = CalculateLastPointForYAxisCurve(startPoint, centerPoint, Radius, centerAngle);
                    break;
                case AxisDirection.ZPositive:
                case AxisDirection.ZNegative:
                    LastPoint = CalculateLastPointForZAxisCurve(startPoint, centerPoint, Radius, angle);
                    ArcPoint = CalculateLastPointForZAxisCurve(startPoint, centerPoint, Radius, centerAngle);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the largest absolute component with its sign, so (0.2, −0.9, 0.1) gives
        /// YNegative. The comparisons are strict, so a tie such as (1, 1, 0), or a zero vector,
        /// gives None.
        /// </summary>
        public AxisDirection GetAxisDirection(Vector axis)
        {
            if (axis == null)
            {
                return AxisDirection.None;
            }

            double vx = Math.Abs(axis.X);
            double vy = Math.Abs(axis.Y);
            double vz = Math.Abs(axis.Z);

            if (vx > vy && vx > vz)
            {
                if (axis.X >= 0)
                {
                    return AxisDirection.XPositive;
                }
                else
                {
                    return AxisDirection.XNegative;
                }
            }
            else if (vy > vx && vy > vz)
            {
                if (axis.Y >= 0)
                {
                    return AxisDirection.YPositive;
                }
                else
                {
                    return AxisDirection.YNegative;
                }
            }
            else if (vz > vx && vz > vy)
            {
                if (axis.Z >= 0)
                {
                    return AxisDirection.ZPositive;
                }
                else
                {
                    return AxisDirection.ZNegative;
                }
            }
            return AxisDirection.None;
        }

        /// <summary>
        /// Measures the Y offset for X axes and the X offset for Y and Z axes.
        /// </summary>
        private double CalculateRadius(Point startPoint, Point centerPoint, AxisDirection axisDirection)
        {
            if (startPoint == null || centerPoint == null || axisDirection == AxisDirection.None)
            {
                return 0.0;
            }

            switch (axisDirection)
            {
                case AxisDirection.XPositive:
                case AxisDirection.XNegative:
                    return Math.Abs(centerPoint.Y - startPoint.Y);
                case AxisDirection.YPositive:
                case AxisDirection.YNegative:
                    return Math.Abs(centerPoint.X - startPoint.X);
                case AxisDirection.ZPositive:
                case AxisDirection.ZNegative:
                    return Math.Abs(centerPoint.X - startPoint.X);
            }
            return 0.0;
        }

        /// <summary>
        /// centerAngle is half the incoming angle, taken before any shift, and then both angles get
        /// the same shift. Depending on the axis and the start's side of the center, the angle is
        /// mirrored (π − a or 2π − a), has π added, or is left as is. Null points leave both values
        /// as passed, and a None axis only sets centerAngle.
        /// </summary>
        private void CalculateAngles(Point startPoint, Point centerPoint, AxisDirection axisDirection, ref double angle, ref double centerAngle)
        {
            if (startPoint == null || centerPoint == null)
            {
                return;
            }
            centerAngle = angle / 2;
            switch (axisDirection)
            {
                case AxisDirection.YPositive:
                case AxisDirection.ZNegative:
                    if (centerPoint.X < startPoint.X)
                    {
                        angle = Math.PI * 2 - angle;
                        centerAngle = Math.PI * 2 - centerAngle;
                        break;
                    }
                    // With the center at or right of the start, angle π/2 stays π − π/2 = π/2 and
                    // centerAngle becomes π − π/4 = 3π/4.
                    angle = Math.PI - angle;
                    centerAngle = Math.PI - centerAngle;
                    break;
                case AxisDirection.YNegative:
                case AxisDirection.ZPositive:
                    if (centerPoint.X > startPoint.X)
                    {
                        angle = Math.PI + angle;
                        centerAngle = Math.PI + centerAngle;
                        break;
                    }
                    break;
                case AxisDirection.XPositive:
                    if (centerPoint.Y > startPoint.Y)
                    {
                        angle = Math.PI + angle;
                        centerAngle = Math.PI + centerAngle;
                        break;
                    }
                    break;
                case AxisDirection.XNegative:
                    if (centerPoint.Y < startPoint.Y)
                    {
                        angle = Math.PI * 2 - angle;
                        centerAngle = Math.PI * 2 - centerAngle;
                        break;
                    }
                    angle = Math.PI - angle;
                    centerAngle = Math.PI - centerAngle;
                    break;
            }
        }

        /// <summary>
        /// Circle in the YZ plane: X comes from the start, Y is offset by the center's Y, and Z is
        /// r·sin(angle) with no offset. Radius 2, center Y 1 and angle π give Y = −1 and Z ≈ 0.
        /// </summary>
        private Point CalculateLastPointForXAxisCurve(Point startPoint, Point centerPoint, double radius, double angle)
        {
            return new Point()
            {
                X = startPoint.X,
                Y = radius * Math.Cos(angle) + centerPoint.Y,
                Z = radius * Math.Sin(angle)
            };
        }

        /// <summary>
        /// Circle in the XZ plane about the center's X: Y comes from the start, and Z is
        /// r·sin(angle) with no offset.
        /// </summary>
        private Point CalculateLastPointForYAxisCurve(Point startPoint, Point centerPoint, double radius, double angle)
        {
            return new Point()
            {
                X = radius * Math.Cos(angle) + centerPoint.X,
                Y = startPoint.Y,
                Z = radius * Math.Sin(angle)
            };
        }

        /// <summary>
        /// Circle in the XY plane about the center's X: Z comes from the start, and Y is
        /// r·sin(angle) with no offset.
        /// </summary>
        private Point CalculateLastPointForZAxisCurve(Point startPoint, Point centerPoint, double radius, double angle)
        {
            return new Point()
            {
                X = radius * Math.Cos(angle) + centerPoint.X,
                Y = radius * Math.Sin(angle),
                Z = startPoint.Z
            };
        }

        /// <summary>
        /// None marks a null or tied axis and makes CalculatePoints skip the point calculation.
        /// </summary>
        public enum AxisDirection
        {
            XPositive,
            XNegative,
            YPositive,
            YNegative,
            ZPositive,
            ZNegative,
            None
        }
    }
}
