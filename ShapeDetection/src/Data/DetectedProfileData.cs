/*
 * Holds the measurements and outline of a detected profile section, and reshapes that outline in
 * place. PolygonPoints and Chamfers are parallel lists, so a chamfer belongs to the point at the
 * same index. Rotation keeps the point order. Mirroring also reverses the order with point 0 held
 * fixed. Moving the start point shifts both lists together. Mirroring toggles IsProfileMirrored,
 * so mirroring twice returns the flag to false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;

namespace ShapeDetection.Data
{
    public class DetectedProfileData
    {
        public List<double> Chamfers { get; set; }
        public ProfileShape ProfileShape { get; set; }
        public List<Point> PolygonPoints { get; set; }
        public List<Point> InnerPolygonPoints { get; set; }
        public OrientationEnum Orientation { get; set; }
        public double FlangeSlopeRatio { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public double HeightInner { get; set; }
        public double WebThickness { get; set; }
        public double FlangeThickness { get; set; }
        public double Radius1 { get; set; }
        public double Radius2 { get; set; }
        public int ProfileRotationQuadrant { get; set; }
        public bool IsProfileMirrored { get; private set; }

        public void RotateProfile90Ccw()
        {
            // Each (x, y) becomes (-y, x): for example (10, 0) becomes (0, 10). Point order is
            // unchanged, so Chamfers still line up without being touched.
            PolygonPoints = PolygonPoints.Select(point => new Point(-point.Y, point.X)).ToList();
            if (InnerPolygonPoints != null && InnerPolygonPoints.Count > 0)
            {
                InnerPolygonPoints = InnerPolygonPoints.Select(point => new Point(-point.Y, point.X)).ToList();
            }
        }

        public void MirrorProfileAcrossAxisY()
        {
            // Negating X turns (3, 5) into (-3, 5).
            PolygonPoints = PolygonPoints.Select(point => new Point(-point.X, point.Y)).ToList();
            if (InnerPolygonPoints != null && InnerPolygonPoints.Count > 0)
            {
                InnerPolygonPoints = InnerPolygonPoints.Select(point => new Point(-point.X, point.Y)).ToList();

            }

            // Negating X flips the winding direction of the outline. Reversing the order
            // afterwards gives back the original clockwise or counterclockwise sense.
            ChangeDirection();
            IsProfileMirrored = !IsProfileMirrored;
        }

        public void SetStartPointToBottomLeftmost()
        {
            var newPolygonPoints = new List<Point>();
            var newChamfers = new List<double>();

            if (PolygonPoints == null || PolygonPoints.Count <= 0)
            {
                return;
            }

            // Chamfers needs at least as many entries as PolygonPoints, because both lists are
            // read with the same index below.
            var bottomLeftPointIdx = GetMinPointIdx();
            // The two loops rotate the lists cyclically: with 4 points and a start index of 2, the
            // new order is 2, 3, 0, 1. Each chamfer stays with its point.
            for (int i = bottomLeftPointIdx; i < PolygonPoints.Count; i++)
            {
                newPolygonPoints.Add(PolygonPoints[i]);
                newChamfers.Add(Chamfers[i]);
            }

            for (int i = 0; i < bottomLeftPointIdx; i++)
            {
                newPolygonPoints.Add(PolygonPoints[i]);
                newChamfers.Add(Chamfers[i]);
            }

            PolygonPoints = newPolygonPoints;
            Chamfers = newChamfers;
        }

        /// <summary>
        /// Only points with no chamfer can become the start. A point replaces the current candidate
        /// when it is more than the tolerance below it, or not more than the tolerance above it
        /// and not more than the tolerance to the right of it (lowest, then leftmost). Among
        /// points that tie within the tolerance, the later index wins.
        /// Point 0 provides the starting comparison values even when it is chamfered.
        /// </summary>
        private int GetMinPointIdx()
        {
            int minPointIdx = 0;
            if (PolygonPoints == null || PolygonPoints.Count <= 0)
            {
                return minPointIdx;
            }

            double minPoint_X = PolygonPoints[0].X, minPoint_Y = PolygonPoints[0].Y;

            for (int i = 0; i < PolygonPoints.Count; i++)
            {
                if (Math.Abs(Chamfers[i]) < ShapeDetectionTools.Tolerance)
                {
                    // && binds tighter than ||, so a point is taken when it is clearly lower, or
                    // when it is neither clearly higher nor clearly further right. For example,
                    // from a candidate at (0, 0), the point (-2, 0) is taken and (5, 0) is not.
                    if (PolygonPoints[i].Y - minPoint_Y < -ShapeDetectionTools.Tolerance || PolygonPoints[i].X - minPoint_X <= ShapeDetectionTools.Tolerance && PolygonPoints[i].Y - minPoint_Y <= ShapeDetectionTools.Tolerance)
                    {
                        minPoint_X = PolygonPoints[i].X;
                        minPoint_Y = PolygonPoints[i].Y;
                        minPointIdx = i;
                    }
                }
            }
            return minPointIdx;
        }

        /// <summary>
        /// Reverses entries 1 to the end while index 0 stays in place, so [A, B, C, D] becomes [A,
        /// D, C, B]. With fewer than two points or chamfers nothing is reversed, not even the inner
        /// polygon. The inner polygon keeps its own first point.
        /// </summary>
        private void ChangeDirection()
        {
            if (PolygonPoints == null 
                || PolygonPoints.Count < 2 
                || Chamfers == null 
                || Chamfers.Count < 2)
            {
                return;
            }

            Chamfers.Reverse(1, Chamfers.Count - 1);
            PolygonPoints.Reverse(1, PolygonPoints.Count - 1);
            if (InnerPolygonPoints != null && InnerPolygonPoints.Count > 0)
            {
                InnerPolygonPoints.Reverse(1, InnerPolygonPoints.Count - 1);
            }
        }
    }
}
