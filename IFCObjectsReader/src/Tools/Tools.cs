using System;
using System.Collections.Generic;
using System.Linq;
using IFCObjectsReader.Data;
using IFCObjectsReader.Geometry;
using System.Globalization;
using Tekla.Structures.Geometry3d;
using Tekla.Technology.IfcLib;

namespace IFCObjectsReader.Tools
{
    /// <summary>
    /// IFC converter tools
    /// </summary>
    public sealed class Tools
    {
        /// <summary>
        /// Public read-only views of the tolerances. Note that the value named SMALLTOLERANCE
        /// (1e-3) is larger than the value named TOLERANCE (1e-4).
        /// </summary>
        public static double TOLERANCE { get { return Tolerance; } }
        public static double SMALLTOLERANCE { get { return SmallTolerance; } }

        private const double Tolerance = 1e-4;
        private const double SmallTolerance = 1e-3;

        /// <summary>
        /// The values are returned as int by PointDir2D: -1 means the point is inside and 1 means
        /// it is outside.
        /// </summary>
        private enum ChamferFactor
        {
            ChamferPointInside = -1,
            ChamferPointOutside = 1
        }

        /// <summary>
        /// Chech if profile is too thin
        /// </summary>
        /// <param name="arbitrary">Parameter to check</param>
        /// <returns>True if profile is too thin</returns>
        public static bool IsProfileTooThin(IIfcArbitraryClosedProfileDef arbitrary)
        {
            // A null profile is never reported as thin.
            if (arbitrary != null)
            {
                var curve = GetPoints(arbitrary.OuterCurve);
                int curveCount = curve.Count;
                // An outer curve that gives no points has no edge to measure and is not thin.
                if (curveCount == 0)
                {
                    return false;
                }

                // Checks the edge lengths in XY between consecutive outer-curve points, except the
                // final edge. Any edge shorter than 0.79 marks the profile as thin.
                for (int i = 0; i < curveCount - 2; i++)
                {
                    double width = Math.Sqrt(Math.Pow(Math.Abs(curve[i + 1].Coordinates[0].value - curve[i].Coordinates[0].value), 2)
                        + Math.Pow(Math.Abs(curve[i + 1].Coordinates[1].value - curve[i].Coordinates[1].value), 2));

                    if (width < 0.79)
                    {
                        return true;
                    }
                }

                // This is the distance from the last point back to the first, which closes the
                // loop. A closed polyline repeats its first point, so a near-zero distance (0.01
                // or less) is ignored and does not count as a thin edge.
                double height = Math.Sqrt(Math.Pow(Math.Abs(curve[curveCount - 1].Coordinates[0].value - curve[0].Coordinates[0].value), 2)
                    + Math.Pow(Math.Abs(curve[curveCount - 1].Coordinates[1].value - curve[0].Coordinates[1].value), 2));

                if (height < 0.79 && height > 1.0 / 100)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Parsing TS material
        /// </summary>
        /// <param name="material">Material</param>
        public static void ParseTSMaterial(ref string material)
        {
            if (!String.IsNullOrEmpty(material))
            {
                // Keeps only the text after the first slash, trimmed. For example, "EN/ S355 "
                // becomes "S355". Text without a slash is left unchanged.
                int slashIndex = material.IndexOf('/');
                if (slashIndex >= 0 && slashIndex < material.Length)
                {
                    material = material.Substring(slashIndex + 1);
                    material = material.Trim();
                }
            }
        }

        /// <summary>
        /// Get cut plane geometry
        /// </summary>
        /// <param name="halfSpaceSolid">Half space solid to convert</param>
        /// <param name="handler">Transformation handler</param>
        /// <returns>Cut plane</returns>
        public static IfcCutPlane GetCutPlaneGeometryFromIfc(IIfcHalfSpaceSolid halfSpaceSolid, IfcTransformationHandler handler)
        {
            IfcCutPlane ifcCutPlane = new IfcCutPlane();
            ifcCutPlane.Source = halfSpaceSolid;

            // Only a plane base surface with a complete placement gives a cut plane. Anything else
            // returns null.
            IIfcPlane plane = halfSpaceSolid.BaseSurface as IIfcPlane;
            if (plane == null || plane.Position == null)
            {
                return null;
            }

            if (plane.Position.Location == null || plane.Position.Axis == null || plane.Position.RefDirection == null)
            {
                return null;
            }

            // Without a handler, the result has Source set but keeps the default origin and axes.
            if (handler == null)
            {
                // No need to transform coordinates.
                return ifcCutPlane;
            }

            var origin = new Point(plane.Position.Location.Coordinates[0].value,
                plane.Position.Location.Coordinates[1].value,
                plane.Position.Location.Coordinates[2].value);

            var axisX = new Vector(plane.Position.Axis.DirectionRatios[0],
                plane.Position.Axis.DirectionRatios[1],
                plane.Position.Axis.DirectionRatios[2]);

            var refDirection = new Vector(plane.Position.RefDirection.DirectionRatios[0],
                plane.Position.RefDirection.DirectionRatios[1],
                plane.Position.RefDirection.DirectionRatios[2]);

            // The plane's Y axis is the normal crossed with RefDirection, and RefDirection then
            // becomes X. The variable axisX held the normal until this point.
            var axisY = axisX.Cross(refDirection);
            axisX = refDirection;

            // When AgreementFlag is true, X and Y are swapped. This reverses the plane normal X×Y,
            // which flips the side that gets cut away.
            if (halfSpaceSolid.AgreementFlag.HasValue)
            {
                if (halfSpaceSolid.AgreementFlag.Value == true)
                {
                    var temp = axisY;
                    axisY = axisX;
                    axisX = temp;
                }
            }

            ifcCutPlane.Origin = handler.TransformCutPlanePointTsGlobal(origin);
            ifcCutPlane.AxisX = handler.TransformCutPlaneVectorTsGlobal(axisX);
            ifcCutPlane.AxisY = handler.TransformCutPlaneVectorTsGlobal(axisY);

            return ifcCutPlane;
        }

        /// <summary>
        /// Determines the type of footing based on the properties of the SourceObjectGeometryData
        /// </summary>
        /// <param name="geometryData">SourceObjectGeometryData</param>
        public static string CheckFootingTypeByGeometry(IfcObjectGeometryData geometryData)
        {
            // Defaults to a strip footing. This also applies when the data is null.
            string footingType = "strip_footing";

            if (geometryData == null)
            {
                return footingType;
            }

            double dx = geometryData.StartPointTS.X - geometryData.EndPointTS.X;
            double dy = geometryData.StartPointTS.Y - geometryData.EndPointTS.Y;
            double dz = geometryData.StartPointTS.Z - geometryData.EndPointTS.Z;

            // A pad footing runs vertically: start and end have the same XY within 1e-4 and differ
            // in Z.
            if (Math.Abs(dx) < TOLERANCE && Math.Abs(dy) < TOLERANCE && Math.Abs(dz) > TOLERANCE)
                footingType = "pad_footing";

            return footingType;
        }

        /// <summary>
        /// Convert point to string
        /// </summary>
        /// <param name="point">Point</param>
        /// <returns>String from point</returns>
        public static string ConvertPointToString(Point point)
        {
            string x = ConvertDoubleToString(point.X);
            string y = ConvertDoubleToString(point.Y);
            string z = ConvertDoubleToString(point.Z);

            return x + "," + y + "," + z;
        }

        /// <summary>
        /// Convert double value to string
        /// </summary>
        /// <param name="value">Double value</param>
        /// <returns>Double value as string</returns>
        public static string ConvertDoubleToString(double value)
        {
            // Rounds to 8 decimals and uses the invariant culture, so the text always has a '.'
            // decimal separator and can be parsed back by ConvertStringToDouble.
            value = Math.Round(value, 8);
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Convert string to double
        /// </summary>
        /// <param name="stringValue">String value</param>
        /// <param name="value">Converted double value</param>
        /// <returns>Success in conversion</returns>
        public static bool ConvertStringToDouble(string stringValue, ref double value)
        {
            try
            {
                value = System.Convert.ToDouble(stringValue, CultureInfo.InvariantCulture);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Convert string to integer
        /// </summary>
        /// <param name="stringValue">String value</param>
        /// <param name="value">Converted integer value</param>
        /// <returns>Success in conversion</returns>
        public static bool ConvertStringToInt(string stringValue, ref int value)
        {
            try
            {
                // TryParse uses the current culture.
                return int.TryParse(stringValue, out value);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Convert string to point
        /// </summary>
        /// <param name="stringPoint">String point</param>
        /// <param name="point">Converted point value</param>
        /// <returns>Success in conversion</returns>
        public static bool ConvertStringToPoint(string stringPoint, ref Point point)
        {
            // Throws on a null string. Only an "x,y,z" text with exactly three parts is accepted.
            if (stringPoint.Length > 0)
            {
                stringPoint = stringPoint.Trim();

                string[] values = stringPoint.Split(',');
                if (values.Length == 3)
                {
                    double x = 0;
                    double y = 0;
                    double z = 0;

                    // A part that fails to parse stays at 0 and does not cause the call to fail.
                    ConvertStringToDouble(values[0], ref x);
                    ConvertStringToDouble(values[1], ref y);
                    ConvertStringToDouble(values[2], ref z);

                    point = new Point(x, y, z);

                    // Success means a point lying in the XY plane (|Z| < 1e-5). A non-flat point
                    // is still assigned to the ref argument, yet false is returned.
                    if (Math.Abs(point.Z) < 0.00001)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Convert IfcCartesianPoints to list of Points
        /// </summary>
        /// <param name="cartesianPoints">List of IfcCartesianPoints</param>
        /// <returns>List of Points</returns>
        public static List<Point> ConverCartesianPoints(List<IIfcCartesianPoint> cartesianPoints)
        {
            List<Point> pointList = new List<Point>();
            if (cartesianPoints != null)
            {
                for (int i = 0; i < cartesianPoints.Count; i++)
                {
                    // Only X and Y are read, and Z is forced to 0, so the points are flattened
                    // onto the profile plane.
                    Point point = new Point
                    {
                        X = (cartesianPoints[i]).Coordinates[0].value,
                        Y = (cartesianPoints[i]).Coordinates[1].value,
                        Z = 0.0
                    };

                    pointList.Add(point);
                }
            }
            return pointList;
        }

        /// <summary>
        /// Is type wall
        /// </summary>
        /// <param name="type">Type to check</param>
        /// <returns>True if IfcType is as wall type</returns>
        public static bool IsWall(IfcEntityType type)
        {
            switch (type)
            {
                case IfcEntityType.IfcWall:
                case IfcEntityType.IfcWallStandardCase:
                case IfcEntityType.IfcWallElementedCase:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Get vector length
        /// </summary>
        /// <param name="vector">Parameter to calc length from point</param>
        /// <returns>Length of vector</returns>
        public static double GetVectorLength(Vector vector)
        {
            if (vector == null) return 0.0;
            return Math.Sqrt(Math.Pow(vector.X, 2) + Math.Pow(vector.Y, 2) + Math.Pow(vector.Z, 2));
        }

        /// <summary>
        /// Calculate distance between two XY points
        /// </summary>
        /// <param name="point1">First parameter from point</param>
        /// <param name="point2">Second parameter from point</param>
        /// <returns>Distance between two points</returns>
        public static double CalculateDistance(Point point1, Point point2)
        {
            return Math.Sqrt(Math.Pow(point2.X - point1.X, 2) + Math.Pow(point2.Y - point1.Y, 2));
        }

        /// <summary>
        /// Calculates if three given points are 'left' or 'right' from each other
        /// 'left' also if collinear
        /// 'right' also if equal
        /// </summary>
        /// <param name="point1">First point</param>
        /// <param name="point2">Second point</param>
        /// <param name="pointN">Third point to check from '=''first or second point</param>
        /// <returns>Direction: 1=right; -1='left'</returns>
        public static int PointDir2D(Point point1, Point point2, Point pointN)
        {
            bool isLeft = PointOnLeftSide(point1, point2, pointN);

            // Both branches return the same values, so the result depends only on the side test:
            // -1 when the point is on the left or collinear, and 1 otherwise.
            if (point2.Y - point1.Y > 0) // ascending line
            {
                if (isLeft)
                {
                    return (int)ChamferFactor.ChamferPointInside;
                }
                return (int)ChamferFactor.ChamferPointOutside;
            }
            else // descending line
            {
                if (isLeft)
                {
                    return (int)ChamferFactor.ChamferPointInside;
                }
                return (int)ChamferFactor.ChamferPointOutside;
            }
        }

        /// <summary>
        /// Returns if a given point (pointN) is left or right to the line defined point1 and point2
        /// </summary>
        /// <param name="point1">First point</param>
        /// <param name="point2">Second point</param>
        /// <param name="pointN">Checked point</param>
        /// <returns>True if pointN is at the left side from the line</returns>
        public static bool PointOnLeftSide(Point point1, Point point2, Point pointN)
        {
            // This is the sign of the 2D cross product of the vectors from pointN to point1 and to
            // point2. Zero, meaning collinear, counts as left.
            return ((point1.X - pointN.X) * (point2.Y - pointN.Y) - (point2.X - pointN.X) * (point1.Y - pointN.Y) >= 0);
        }

        private static bool IsZero(double diffenrenceX, double diffenrenceY, double diffenrenceZ)
        {
            // Each axis difference is compared separately against 1e-3, so this is a box test, not
            // a distance test.
            if (Math.Abs(diffenrenceX) < SMALLTOLERANCE && Math.Abs(diffenrenceY) < SMALLTOLERANCE && Math.Abs(diffenrenceZ) < SMALLTOLERANCE)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks if two given Points are the same point
        /// </summary>
        /// <param name="firstPoint">First Point</param>
        /// <param name="secondPoint">Second Point</param>
        /// <returns>True if both Points are the same</returns>
        public static bool IsSamePoint(Point firstPoint, Point secondPoint)
        {
            // A null argument gives false, even when both arguments are null.
            if (firstPoint == null || secondPoint == null)
            {
                return false;
            }

            double dx = firstPoint.X - secondPoint.X;
            double dy = firstPoint.Y - secondPoint.Y;
            double dz = firstPoint.Z - secondPoint.Z;

            return IsZero(dx, dy, dz);
        }

        /// <summary>
        /// Checks if two given Vectors are the same vector
        /// </summary>
        /// <param name="firstVector">First Vector</param>
        /// <param name="secondVector">Second Vector</param>
        /// <returns>True if both Vectors are the same</returns>
        public static bool IsSameVector(Vector firstVector, Vector secondVector)
        {
            if(firstVector == null || secondVector == null)
            {
                return false;
            }

            double dx = firstVector.X - secondVector.X;
            double dy = firstVector.Y - secondVector.Y;
            double dz = firstVector.Z - secondVector.Z;

            return IsZero(dx, dy, dz);
        }

        /// <summary>
        /// Flattens polylines and composite curves, including nested ones, into a single point
        /// list. Other curve types add no points.
        /// </summary>
        private static List<IIfcCartesianPoint> GetPoints(IIfcCurve curve)
        {
            var retList = new List<IIfcCartesianPoint>();

            if (curve is IIfcPolyline)
            {
                retList.AddRange(((IIfcPolyline)curve).Points);
            }
            else if (curve is IIfcCompositeCurve)
            {
                var ifcCompositeCurve = (IIfcCompositeCurve)curve;
                foreach (var compositeCurveSegment in ifcCompositeCurve.Segments)
                {
                    retList.AddRange(GetPoints(compositeCurveSegment.ParentCurve));
                }
            }

            return retList;
        }

        /// <summary>
        /// Gets the points of each face
        /// </summary>
        /// <param name="ifcFaces">IfcFace list from the solid</param>
        /// <returns>List of faces each containing a list of points</returns>
        public static List<List<Point>> GetSimpleBrepFaces(List<IIfcFace> ifcFaces)
        {
            List<List<Point>> retList = new List<List<Point>>();

            // The simple box form needs exactly 6 faces, each with a first bound that is a 4-point
            // loop with 3D points. Any other shape returns null for the whole solid.
            if (ifcFaces == null || ifcFaces.Count != 6)
            {
                return null;
            }

            foreach (IIfcFace ifcFace in ifcFaces)
            {
                if (ifcFace.Bounds.Count < 1)
                {
                    return null;
                }

                IIfcPolyLoop ifcPolyLoop = ifcFace.Bounds[0].Bound as IIfcPolyLoop;
                if (ifcPolyLoop == null || ifcPolyLoop.Polygon.Count != 4)
                {
                    return null;
                }
                // Every point must be 3D, because Z is read below.
                if (ifcPolyLoop.Polygon.Exists(ifcPoint => ifcPoint.Coordinates.Count != 3))
                {
                    return null;
                }

                retList.Add(ifcPolyLoop.Polygon.Select(ifcPoint => new Point(ifcPoint.Coordinates[0].value, ifcPoint.Coordinates[1].value, ifcPoint.Coordinates[2].value)).ToList());
            }

            return retList;
        }

        /// <summary>
        ///  Gets the points of each face including complex polygons
        /// </summary>
        /// <param name="ifcFaces">IfcFace list from the solid</param>
        /// <returns>List of faces each containing a list of points</returns>
        public static List<List<Point>> GetAllBrepFaces(List<IIfcFace> ifcFaces)
        {
            var retList = new List<List<Point>>();

            if (ifcFaces == null)
            {
                return null;
            }

            foreach (IIfcFace ifcFace in ifcFaces)
            {
                // A face with no bound makes the whole result null instead of skipping that face.
                if (ifcFace.Bounds.Count < 1)
                {
                    return null;
                }
                if (ifcFace.Bounds.Count == 1)
                {
                    IIfcPolyLoop ifcPolyLoop = ifcFace.Bounds[0].Bound as IIfcPolyLoop;
                    if (ifcPolyLoop == null)
                    {
                        return null;
                    }
                    if (ifcPolyLoop.Polygon.Exists(ifcPoint => ifcPoint.Coordinates.Count != 3))
                    {
                        return null;
                    }

                    retList.Add(ifcPolyLoop.Polygon.Select(ifcPoint => new Point(ifcPoint.Coordinates[0].value, ifcPoint.Coordinates[1].value, ifcPoint.Coordinates[2].value)).ToList());
                }
                else
                {
                    var triangleFactory = new PolygonsToTriangles();
                    retList.AddRange(triangleFactory.Triangulize(ifcFace));
                }
            }

            return retList;
        }

        /// <summary>
        /// Checks if the given faces form a rectangle shaped solid
        /// </summary>
        /// <param name="faces">IfcFaces list containing points for each face</param>
        /// <returns>True in case of a rectangle solid</returns>
        public static bool IsRectangleSolid(List<List<Point>> faces)
        {
            // Assumes 4 points per face, as GetSimpleBrepFaces returns. A shorter face list
            // throws. Each corner must be square within a 0.01 dot product tolerance. Because the
            // vectors are not normalized, this is looser in angle for short edges.
            foreach (List<Point> face in faces)
            {
                Vector vector1 = new Vector(face[0].X - face[1].X, face[0].Y - face[1].Y, face[0].Z - face[1].Z);
                Vector vector2 = new Vector(face[2].X - face[1].X, face[2].Y - face[1].Y, face[2].Z - face[1].Z);
                Vector vector3 = new Vector(face[3].X - face[2].X, face[3].Y - face[2].Y, face[3].Z - face[2].Z);
                Vector vector4 = new Vector(face[3].X - face[0].X, face[3].Y - face[0].Y, face[3].Z - face[0].Z);

                if (Math.Abs(vector1.Dot(vector2)) > 0.01 || Math.Abs(vector2.Dot(vector3)) > 0.01 || Math.Abs(vector3.Dot(vector4)) > 0.01 || Math.Abs(vector4.Dot(vector1)) > 0.01)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
