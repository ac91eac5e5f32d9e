/*
 * Base for markups that keep their model-space graphics in four lists and hand them to a graphic
 * container. Subclasses fill the lists as they build, using the base point helpers to convert
 * their input first. AddToGraphicContext then copies every collected object out.
 */
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.ModelInternal;

namespace WelsaRo.Models
{
    public abstract class MarkupBase
    {
        protected readonly double DefaultTextSize = 18;
        protected readonly GraphicObjectContainer.LineWidth DefaultLineWidth = GraphicObjectContainer.LineWidth.LineWidth1;

        /// <summary>
        /// Full red, with no green or blue.
        /// </summary>
        public static readonly Color DefaultColor = new Color(1, 0, 0);

        public List<GraphicPolyLine> GlobalPolyLines { get; set; }

        public List<GraphicLine> GlobalLines { get; set; }

        public List<GraphicText> GlobalTexts { get; set; }

        public List<GraphicFace> GlobalFaces { get; set; }

        /// <summary>
        /// Lists start empty, so subclasses can add to them straight away.
        /// </summary>
        protected MarkupBase()
        {
            GlobalPolyLines = new List<GraphicPolyLine>();
            GlobalLines = new List<GraphicLine>();
            GlobalTexts = new List<GraphicText>();
            GlobalFaces = new List<GraphicFace>();
        }

        /// <summary>
        /// Appends rather than replaces, so a second call adds each object again; null or empty
        /// lists are skipped.
        /// </summary>
        public void AddToGraphicContext(GraphicObjectContainer gc)
        {
            if (GlobalPolyLines != null && GlobalPolyLines.Count > 0)
            {
                gc.PolyLines.AddRange(GlobalPolyLines);
            }

            if (GlobalLines != null && GlobalLines.Count > 0)
            {
                gc.Lines.AddRange(GlobalLines);
            }

            if (GlobalFaces != null && GlobalFaces.Count > 0)
            {
                gc.Surfaces.AddRange(GlobalFaces);
            }

            if (GlobalTexts != null && GlobalTexts.Count > 0)
            {
                gc.Texts.AddRange(GlobalTexts);
            }
        }

        /// <summary>
        /// With no base point the same point is returned unchanged.
        /// </summary>
        protected Point TransformPointByBasePoint(Point point, BasePoint basePoint)
        {
            return basePoint != null ? basePoint.ConvertFromBasePoint(point) : point;
        }

        /// <summary>
        /// Directions need only the rotation, not the offset: they are turned about global Z by the
        /// negated angle to north, and returned as given when there is no base point.
        /// </summary>
        protected Vector TransformDirectionVectorByBasePoint(Vector vector, BasePoint basePoint)
        {
            if (basePoint == null)
            {
                return vector;
            }
            var axisZ = new Vector(0, 0, 1);
            var rotation = MatrixFactory.Rotate(-basePoint.AngleToNorth, axisZ);
            return new Vector(rotation.Transform(vector));
        }

        /// <summary>
        /// Converts both endpoints. A null segment stays null, and without a base point the same
        /// instance is returned.
        /// </summary>
        protected LineSegment TransformLineSegmentByBasePoint(LineSegment line, BasePoint basePoint)
        {
            if (line == null)
            {
                return null;
            }
            if (basePoint == null)
            {
                return line;
            }
            var point1 = TransformPointByBasePoint(line.Point1, basePoint);
            var point2 = TransformPointByBasePoint(line.Point2, basePoint);
            return new LineSegment(point1, point2);
        }
    }
}
