/*
 * Converts points and coordinate systems between global coordinates and local work planes using
 * the Tekla MatrixFactory, and turns an object's polygon data into a point list in its own local
 * system. GetPolygonInLocalCoordsys is the main path. It builds a system from the object's start
 * point and axes, may expand a single polygon point into four, transforms the points into that
 * system, and then offsets each chamfered corner through GetPolygonPointsWithoutChamfer and
 * GetContourPointFromChamfer. The point-list transforms skip null entries, so their output can be
 * shorter than their input. AddPolygonPoints edits the caller's geometry data in place before it
 * is transformed.
 */
using System;
using Tekla.Structures.Geometry3d;
using TGeom = Tekla.Structures.Geometry3d;

namespace IFCObjectsReader.Geometry
{
    public class IfcObjectReaderGeometryTool
    {
        private const double Epsilon = 0.1;

        /// <summary>
        /// Returns false without touching the refs when any argument is null or the transform does
        /// not give back exactly two points, which happens if the coordinate system's matrix is
        /// null.
        /// </summary>
        public static bool TransformEndPointsToWorkPlane(CoordinateSystem coordinateSystem, ref Point startPoint,
            ref Point endPoint)
        {
            if (coordinateSystem == null || startPoint == null || endPoint == null)
                return false;
            var points = new System.Collections.Generic.List<Point> { startPoint, endPoint };
            // Uses MatrixFactory.ToCoordinateSystem, which maps global coordinates into the local
            // coordinates of coordinateSystem.
            points = TransformPointsToWorkPlane(coordinateSystem, points);
            if (points == null || points.Count != 2 )
                return false;
            startPoint = points[0];
            endPoint = points[1];
            return true;
        }

        public static System.Collections.Generic.List<Point> TransformPointsToWorkPlane(CoordinateSystem coordinateSystem,
            System.Collections.Generic.List<Point> points)
        {
            if (coordinateSystem == null || points == null)
                return null;
            System.Collections.Generic.List<Point> newPoints = new System.Collections.Generic.List<Point>();

            var coordinateTransformation = MatrixFactory.ToCoordinateSystem(coordinateSystem);
            if (coordinateTransformation == null) return null;

            // Null entries are dropped rather than kept as nulls, so callers cannot rely on output
            // index i matching input index i.
            for (int i = 0; i < points.Count; i++)
            {
                if (points[i] != null)
                {
                    Point point = coordinateTransformation.Transform(points[i]);
                    newPoints.Add(point);
                }
            }
            return newPoints;
        }

        /// <summary>
        /// Inverse of TransformPointsToWorkPlane: local coordinates of coordinateSystem are mapped
        /// back to global ones, with the same null handling.
        /// </summary>
        public static System.Collections.Generic.List<Point> TransformPointsFromWorkPlane(CoordinateSystem coordinateSystem,
            System.Collections.Generic.List<Point> points)
        {
            if (coordinateSystem == null || points == null)
                return null;
            System.Collections.Generic.List<Point> newPoints = new System.Collections.Generic.List<Point>();

            var coordinateTransformation = MatrixFactory.FromCoordinateSystem(coordinateSystem);
            if (coordinateTransformation == null) return null;

            for (var i = 0; i < points.Count; i++)
            {
                if (points[i] != null)
                {
                    Point point = coordinateTransformation.Transform(points[i]);
                    newPoints.Add(point);
                }
            }
            return newPoints;
        }

        /// <summary>
        /// Treats coordSys1 as defined inside coordSys2 and returns it in global terms. Both
        /// arguments must be non-null, and the transforms must return points, because the results
        /// are indexed directly.
        /// </summary>
        public static CoordinateSystem CombineCoordinateSystem(CoordinateSystem coordSys1, CoordinateSystem coordSys2)
        {
            System.Collections.Generic.List<TGeom.Point> points = new System.Collections.Generic.List<TGeom.Point> { coordSys1.Origin };

            // The origin of coordSys1 is taken as a local point of coordSys2 and moved to global
            // coordinates.
            Point newOrigin = TransformPointsFromWorkPlane(coordSys2, points)[0];

            // Zero-origin copies of the systems rotate direction vectors without translating them.
            // Points 1000 along X and Y become coordSys1's axes in its parent frame, and then
            // those axes are rotated again through coordSys2's axes.
            CoordinateSystem cs = new CoordinateSystem(new Point(), coordSys1.AxisX, coordSys1.AxisY);
            System.Collections.Generic.List<TGeom.Point> worldPoint = new System.Collections.Generic.List<TGeom.Point> { new Point(1000, 0, 0), new Point(0, 1000, 0) };
            System.Collections.Generic.List<TGeom.Point> globalPoints = TransformPointsFromWorkPlane(cs, worldPoint);

            CoordinateSystem cs2 = new CoordinateSystem(new Point(), coordSys2.AxisX, coordSys2.AxisY);
            System.Collections.Generic.List<TGeom.Point> newCoorsSyspoint = TransformPointsFromWorkPlane(cs2, globalPoints);

            Vector newXDir = new Vector(newCoorsSyspoint[0].X, newCoorsSyspoint[0].Y, newCoorsSyspoint[0].Z);
            Vector newYDir = new Vector(newCoorsSyspoint[1].X, newCoorsSyspoint[1].Y, newCoorsSyspoint[1].Z);
            return new CoordinateSystem(newOrigin, newXDir, newYDir);
        }

        /// <summary>
        /// Returns a system with the same origin whose axes are the global X and Y axes expressed
        /// in localCoordSys. For example, with local X = (0,1,0) and local Y = (-1,0,0), global
        /// (1000,0,0) becomes (0,-1000,0).
        /// </summary>
        public static CoordinateSystem GetReversedLocalCoordSys(CoordinateSystem localCoordSys)
        {
            System.Collections.Generic.List<Point> basePointList = new System.Collections.Generic.List<Point> { new Point(0, 0, 0), new Point(1000, 0, 0), new Point(0, 1000, 0) };
            System.Collections.Generic.List<Point> facedPointList = TransformPointsToWorkPlane(localCoordSys, basePointList);

            // Subtracting the transformed origin removes the translation, so only the rotated axis
            // directions remain.
            Vector reversX = new Vector(facedPointList[1].X - facedPointList[0].X, facedPointList[1].Y - facedPointList[0].Y, facedPointList[1].Z - facedPointList[0].Z);
            Vector reversY = new Vector(facedPointList[2].X - facedPointList[0].X, facedPointList[2].Y - facedPointList[0].Y, facedPointList[2].Z - facedPointList[0].Z);

            return new CoordinateSystem(localCoordSys.Origin, reversX, reversY);
        }

        public static double GetVectorLength(Vector vector)
        {
            return Math.Sqrt(vector.X * vector.X + vector.Y * vector.Y + vector.Z * vector.Z);
        }

        /// <summary>
        /// Returns false and a null coordSys if the data is null or fewer than two points survive
        /// the transform. For polybeams the points are returned as transformed and the chamfers are
        /// passed back unchanged.
        /// </summary>
        public bool GetPolygonInLocalCoordsys(IFCObjectsReader.Data.IfcObjectGeometryData objectGeometryData, out CoordinateSystem coordSys, bool polybeam, out System.Collections.Generic.List<Point> pointList, out System.Collections.Generic.List<double> chamferList)
        {
            pointList = null;
            chamferList = null;

            System.Collections.Generic.List<Point> pointsWithoutChamfer = new System.Collections.Generic.List<Point>();

            if (objectGeometryData == null)
            {
                coordSys = null;
                return false;
            }
            coordSys = new CoordinateSystem(objectGeometryData.StartPointTS, objectGeometryData.XDirTS,
                    objectGeometryData.YDirTS);
            var beam = false;
            if (!polybeam)
            {
                // A single polygon point is expanded into a four-point outline around the start
                // point; beam then keeps those corners in place.
                if (objectGeometryData.PolygonPointsTS.Count == 1)
                {
                    beam = true;
                    AddPolygonPoints(ref objectGeometryData, coordSys);
                }

                pointsWithoutChamfer = TransformPointsToWorkPlane(coordSys, objectGeometryData.PolygonPointsTS);
                chamferList = objectGeometryData.PolygonChamfers;
            }
            else
            {
                pointsWithoutChamfer = TransformPointsToWorkPlane(coordSys, objectGeometryData.PolyBeamPointsTS);
                chamferList = objectGeometryData.PolyBeamChanfersTS;
            }

            if (pointsWithoutChamfer == null || pointsWithoutChamfer.Count < 2)
            {
                coordSys = null;
                return false;
            }

            if (polybeam)
            {
                pointList = pointsWithoutChamfer;
            }
            else
            {
                pointList = GetPolygonPointsWithoutChamfer(pointsWithoutChamfer, chamferList, beam);
            }
            return true;
        }

        /// <summary>
        /// chamfers must have at least as many entries as points. Only points with a nonzero
        /// chamfer are replaced.
        /// </summary>
        public System.Collections.Generic.List<Point> GetPolygonPointsWithoutChamfer(System.Collections.Generic.List<Point> points, System.Collections.Generic.List<double> chamfers, bool onePoint)
        {
            var newPoints = new System.Collections.Generic.List<Point>();
            for (var i = 0; i < points.Count; i++)
            {
                Point point = points[i];
                if (chamfers[i] != 0)
                {
                    point = GetContourPointFromChamfer(i, points, chamfers, onePoint);
                }
                newPoints.Add(point);
            }
            return newPoints;
        }

        /// <summary>
        /// Adds 2π until the angle is no longer below min; for example, angle -1 with min 0 gives
        /// about 5.283.
        /// </summary>
        private static double IncreaseAngleAboveMinimum(double angle, double min)
        {
            var value = angle;
            var pi2 = 2 * Math.PI;
            while (value < min)
            {
                value = value + pi2;
            }
            return value;
        }

        private static Point GetContourPointFromChamfer(
            int index, System.Collections.Generic.List<Point> points, System.Collections.Generic.List<double> chamfer,
            bool onePoint)
        {
            var point = points[index];
            // The neighbour indices wrap at both ends, so the polygon is treated as closed.
            var prevIndex = index + 1;
            var nextIndex = index - 1;
            if (index == 0)
                nextIndex = points.Count - 1;
            if (index == points.Count - 1)
                prevIndex = 0;

            Point nextPoint = points[nextIndex];
            Point prevPoint = points[prevIndex];
            Vector xNext = new Vector(nextPoint - point);
            Vector xPrev = new Vector(prevPoint - point);

            xNext.Normalize(1.0);
            xPrev.Normalize(1.0);

            Vector beta;

            var size = chamfer[index];
            var finalPoint = point;
            // If the unit directions to the two neighbours cancel, the point lies on a straight
            // edge and has no angle bisector, so a perpendicular in the XY plane is used instead.
            // For example, point (0,0,0) with next (1000,0,0) and prev (-1000,0,0) gives beta
            // (0,1,0), normal.Z -1, and with size 10 the result is (0,-10,0).
            if (GetVectorLength(new Vector(xNext + xPrev)) < IFCObjectsReader.Tools.Tools.TOLERANCE)
            {
                beta = Vector.Cross(xNext, new Vector(0, 0, -1));
                beta.Normalize(1.0);
                Vector normal = Vector.Cross(xPrev, beta);
                normal.Normalize(1.0);
                if (normal.Z < 0)
                    size = -size;
                finalPoint = point + beta * size;
            }
            else
            {
                // Otherwise the point moves along the bisector of the two edge directions. For
                // example, point (0,0,0) with next (1000,0,0), prev (0,1000,0) and size 10 gives
                // about (7.07,7.07,0).
                beta = new Vector(xNext + xPrev);
                beta.Normalize(1.0);
                finalPoint = point + beta * size;
            }
            // In the one-point case, corners built by AddPolygonPoints are returned unmoved.
            if (onePoint)
                finalPoint = point;
            return finalPoint;
        }

        /// <summary>
        /// Expects exactly one point and at least one chamfer. It writes points at chamfer distance
        /// along +X, -Y, -X and +Y of coordSys, scaled by the axis lengths, and sets chamfers
        /// c,0,c,0 so each point keeps its own entry.
        /// </summary>
        private void AddPolygonPoints(ref IFCObjectsReader.Data.IfcObjectGeometryData objectGeometryData, CoordinateSystem coordSys)
        {
            var chamfer = objectGeometryData.PolygonChamfers[0];
            objectGeometryData.PolygonPointsTS[0] = new Point(coordSys.Origin.X + chamfer * coordSys.AxisX.X, coordSys.Origin.Y + chamfer * coordSys.AxisX.Y,
                (coordSys.Origin.Z + chamfer * coordSys.AxisX.Z));
            objectGeometryData.PolygonPointsTS.Add(new Point(coordSys.Origin.X - chamfer * coordSys.AxisY.X, coordSys.Origin.Y - chamfer * coordSys.AxisY.Y,
                (coordSys.Origin.Z - chamfer * coordSys.AxisY.Z)));
            objectGeometryData.PolygonPointsTS.Add(new Point(coordSys.Origin.X - chamfer * coordSys.AxisX.X, coordSys.Origin.Y - chamfer * coordSys.AxisX.Y,
                (coordSys.Origin.Z - chamfer * coordSys.AxisX.Z)));
            objectGeometryData.PolygonPointsTS.Add(new Point(coordSys.Origin.X + chamfer * coordSys.AxisY.X, coordSys.Origin.Y + chamfer * coordSys.AxisY.Y,
                (coordSys.Origin.Z + chamfer * coordSys.AxisY.Z)));
            objectGeometryData.PolygonChamfers[0] = chamfer;
            objectGeometryData.PolygonChamfers.Add(0);
            objectGeometryData.PolygonChamfers.Add(chamfer);
            objectGeometryData.PolygonChamfers.Add(0);
            // The position is read, changed and assigned back so the new depth is stored even if
            // the property returns a copy.
            var position = objectGeometryData.ObjectPosition;
            position.Depth = IFCObjectsReader.Data.InternalPosition.DepthEnum.Front;
            objectGeometryData.ObjectPosition = position;
        }
    }
}
