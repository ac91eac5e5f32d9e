using Tekla.Structures.Geometry3d;
using System.Collections.Generic;
using IFCObjectsReader.Data;
using System;
using System.Linq;


namespace IFCObjectsReader.Geometry
{
    /// <summary>
    /// Calculates start and end points for beam
    /// </summary>
    public class IfcStartAndEndPointCalculator
    {
        //-------------------------------------------------------------------
        #region public methods
        //---------------------------------------------------------

        /// <summary>
        /// Calculates ifc start and end points from ifc data
        /// </summary>
        /// <param name="extrusionVec"></param>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        public void GetParametricIfcStartAndEndPoint(Vector extrusionVec, ref Point startPoint, ref Point endPoint)
        {
            // With a null extrusion vector, the start and end points passed in are left unchanged.
            if (extrusionVec != null)
            {
                // The start is placed at the local origin, and the end lies one extrusion vector
                // away. For an extrusion of (0,0,3000), the end is (0,0,3000).
                startPoint = new Point(0, 0, 0);
                endPoint = new Point(startPoint.X + extrusionVec.X, startPoint.Y + extrusionVec.Y, startPoint.Z + extrusionVec.Z);
            }
        }

        /// <summary>
        /// Calculates ifc start and point for beam
        /// </summary>
        /// <param name="objectGeometryData"></param>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <param name="xdim"></param>
        /// <param name="ydim"></param>
        public void GetArbitraryIfcStartAndEndPoint(IfcObjectGeometryData objectGeometryData, double lengthFactor, ref Point startPoint, ref Point endPoint, ref double xdim, ref double ydim)
        {
            // The polygon list is edited in place, so the caller's PolygonPointsIfc ends up
            // shifted.
            List<Point> polygonPoints_ifc = objectGeometryData.PolygonPointsIfc;
            List<double> polygonChamfers = objectGeometryData.PolygonChamfers;
            Vector extrusionDir_ifc = objectGeometryData.ExtusionDirIfc;
            // A missing polygon or extrusion direction returns early with every ref argument
            // unchanged. Chamfers are not checked for null.
            if (polygonPoints_ifc == null || extrusionDir_ifc == null)
                return;
            //Make chamfers match scaled points
            List<double> chamfers =
                polygonChamfers.Select(chamfer => chamfer/lengthFactor).ToList();

            // Set startpoint
            startPoint = new Point(0, 0, 0);
            // Calculate objects center point
            IfcObjectReaderGeometryTool objectGeometryTool = new IfcObjectReaderGeometryTool();
            // The bounding box is built from the points after the chamfer handling. The center of
            // that box becomes the new local origin.
            List<Point> polygonPointsWithoutChamfers = objectGeometryTool.GetPolygonPointsWithoutChamfer(polygonPoints_ifc, chamfers, false);
            // xdim and ydim are scaled by lengthFactor inside this call, so they come out in final
            // units.
            Calculate2DPolygonCenterPoint(polygonPointsWithoutChamfers, ref startPoint, ref xdim, ref ydim, lengthFactor);
            // This is the offset that moves the box center to (0,0,0). A center of (2,1) gives
            // (-2,-1).
            Point refVector = new Point() - startPoint;
            
            //Move polygon points with reference vector
            List<Point> movedPolygonPoints =
                polygonPoints_ifc.Select(polygonPoint => polygonPoint + refVector).ToList();
            // The shifted points replace the contents of the existing list, not the list itself,
            // so other holders of the reference see the change.
            polygonPoints_ifc.Clear();
            polygonPoints_ifc.AddRange(movedPolygonPoints);

            // Set to final scale
            startPoint.X *= lengthFactor;
            // The center is measured in unscaled IFC units. It is scaled only after the polygon
            // has been moved with the unscaled offset.
            startPoint.Y *= lengthFactor;
            startPoint.Z *= lengthFactor;

            // The end point is the scaled start plus the extrusion direction, which is added
            // without scaling here.
            endPoint = new Point(startPoint.X + extrusionDir_ifc.X, startPoint.Y + extrusionDir_ifc.Y, startPoint.Z + extrusionDir_ifc.Z);
        }

        /// <summary>
        /// Calculates end point for panel
        /// </summary>
        /// <param name="extrusionVec">The extrusion vec.</param>
        /// <param name="startPoint">The start point.</param>
        /// <param name="endPoint">The end point.</param>
        public void GetEndPoint(Vector extrusionVec, Point startPoint, ref Point endPoint)
        {
            // If either input is null, endPoint keeps whatever value the caller passed in.
            if (extrusionVec != null && startPoint != null)
                endPoint = new Point(startPoint.X + extrusionVec.X, startPoint.Y + extrusionVec.Y, startPoint.Z + extrusionVec.Z);
        }

        /// <summary>
        /// Calculates parametric panel start and end points
        /// </summary>
        /// <param name="xdimension">The XDimension</param>
        /// <param name="startPoint">The start point of panel</param>
        /// <param name="endPoint">The end point of panel</param>
        public void CalculateParametricPanelStartAndEndPoint(double xdimension, ref Point startPoint, ref Point endPoint)
        {
            if (startPoint != null && endPoint != null)
            {
                // The end point is built before the start is changed, so both come from the
                // original center. For a start X of 0 and a width of 10, the start becomes -5 and
                // the end becomes 5.
                double halfXlength = xdimension / 2;
                endPoint = new Point(startPoint.X + halfXlength, startPoint.Y, startPoint.Z);
                // This changes the caller's start Point object directly, not a copy.
                startPoint.X = startPoint.X - halfXlength;
            }
        }


        /// <summary>
        /// This centers a beam of width xdimension on the start X and raises both ends by half of
        /// ydimension. A start of (0,0,0) with dimensions 10 and 4 gives (-5,0,2) and (5,0,2).
        /// </summary>
        public void CalculateParametricRoofBeamStartAndEndPoint(double xdimension, double ydimension, ref Point startPoint, ref Point endPoint)
        {
            if (startPoint != null && endPoint != null)
            {
                double halfXlength = xdimension / 2;
                double halfYlength = ydimension / 2;

                endPoint = new Point(startPoint.X + halfXlength, startPoint.Y, startPoint.Z + halfYlength);
                startPoint = new Point(startPoint.X - halfXlength, startPoint.Y, startPoint.Z + halfYlength);
            }
        }
        /// <summary>
        /// Calculates boundingbox panel start and end points
        /// </summary>
        /// <param name="xdir">The XDirection</param>
        /// <param name="xdimension">The XDimension</param>
        /// <param name="startPoint">The start point of panel</param>
        /// <param name="endPoint">The end point of panel</param>
        public void CalculateBoundingBoxPanelStartAndEndPoint(Vector xdir, double xdimension, ref Point startPoint, ref Point endPoint)
        {
            // The same rule as the parametric panel applies: the end is built from the original
            // start, then the start X is moved back by half the width.
            if (startPoint != null && endPoint != null)
            {
                double halfXlength = xdimension / 2;
                endPoint = new Point(startPoint.X + halfXlength, startPoint.Y, startPoint.Z);
                startPoint.X = startPoint.X - halfXlength;
            }
        }

        /// <summary>
        /// Switches start and end points of the object
        /// </summary>
        /// <param name="startPoint">The start point of the object</param>
        /// <param name="endPoint">The end point of the object</param>
        public void SwitchStartAndEndPoints(ref Point startPoint, ref Point endPoint)
        {
            // The start is copied first so that the new end does not share the Point object that
            // came in as start.
            Point storer = new Point(startPoint.X, startPoint.Y, startPoint.Z);
            startPoint = endPoint;
            endPoint = new Point(storer.X, storer.Y, storer.Z);
        }
        #endregion
        //--------------------------------------------------------------------
        #region private methods
        //----------------------------------------------------------
        /// <summary>
        /// Calculates the center point of 2d polygon
        /// </summary>
        /// <param name="polygonPoints"></param>
        /// <param name="centerPoint"></param>
        /// <param name="xdim"></param>
        /// <param name="ydim"></param>
        /// <param name="lengthFactor"></param>
        private void Calculate2DPolygonCenterPoint(
            List<Point> polygonPoints,
            ref Point centerPoint,
            ref double xdim,
            ref double ydim,
            double lengthFactor)
        {
            // A null or empty polygon leaves the center and both dimensions unchanged. For (0,0),
            // (4,0), (4,2), (0,2), the center is (2,1), xdim is 4 times lengthFactor and ydim is 2
            // times lengthFactor.
            if (polygonPoints != null && polygonPoints.Count > 0)
            {
                double minx = polygonPoints[0].X;
                double maxx = polygonPoints[0].X;
                double miny = polygonPoints[0].Y;
                double maxy = polygonPoints[0].Y;

                foreach (Point polygonPoint in polygonPoints)
                {
                    if (polygonPoint.X < minx)
                        minx = polygonPoint.X;

                    if (polygonPoint.Y < miny)
                        miny = polygonPoint.Y;

                    if (polygonPoint.X > maxx)
                        maxx = polygonPoint.X;

                    if (polygonPoint.Y > maxy)
                        maxy = polygonPoint.Y;

                }
                double centerX = minx + (maxx - minx) / 2;
                double centerY = miny + (maxy - miny) / 2;

                centerPoint = new Point(centerX, centerY, 0);
                xdim = Math.Abs(maxx - minx) * lengthFactor;
                ydim = Math.Abs(maxy - miny) * lengthFactor;
            }
        }


        #endregion
    }
}
