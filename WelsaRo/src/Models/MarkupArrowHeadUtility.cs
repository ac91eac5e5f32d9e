/*
 * Builds filled triangular arrowheads for the ends of a graphic line, returned as faces to draw
 * with markup. GenerateArrowHeads sizes each head from the line's length, builds a local frame at
 * each chosen end with the line as its axis, and maps a fixed unit triangle into model space
 * through that frame. Each chosen end gets two faces over the same triangle, built with opposite
 * up vectors.
 */
using System.Collections.Generic;
using Tekla.Common.Geometry;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.ModelInternal;
using Point = Tekla.Structures.Geometry3d.Point;
using Vector = Tekla.Structures.Geometry3d.Vector;

namespace WelsaRo.Models
{
    public class MarkupArrowHeadUtility
    {
        /// <summary>
        /// Unit triangle in local coordinates, with its tip at the origin and a base 0.4 wide at Z
        /// = -1. The frame's local Z points against the direction handed in, so the base lies back
        /// along the line from a tip at the endpoint.
        /// </summary>
        protected static readonly Vector3[] ArrowHeadShapeTop =
        {
            new Vector3(0.0, 0.0, 0.0),
            new Vector3(0.2, 0.0, -1.0),
            new Vector3(-0.2, 0.0, -1.0),
        };

        protected double ArrowheadSizeRatio = 0.075;

        public void SetArrowHeadSizeRatio(double arrowHeadSizeRatio)
        {
            ArrowheadSizeRatio = arrowHeadSizeRatio;
        }

        public List<GraphicFace> GenerateArrowHeads(GraphicLine line, Color markupColor, bool start, bool end)
        {
            var defaultUp = new Vector(0, 0, 1);
            // The direction is made unit length, so a line parallel to global Z of any length
            // matches Z below: its cross product with the up vector would be zero, so X is used
            // as up instead.
            var lineDir = line.Line.GetDirectionVector().GetNormal();
            if (defaultUp.Equals(lineDir) || defaultUp.Equals(lineDir * -1))
            {
                defaultUp = new Vector(1, 0, 0);
            }
            var arrowHeadScaling = line.Line.Length() * ArrowheadSizeRatio;

            // Start frames point along the line and end frames against it, so both tips sit on the
            // endpoints with their bases inward. The B frames flip up, which negates local X and
            // swaps the two base corners, so each pair covers one triangle with opposite vertex
            // order.
            var globalTransformationMatrix1 = GetGlobalTransformationMatrix(line.Line.Point1, lineDir, defaultUp);
            var globalTransformationMatrix1B = GetGlobalTransformationMatrix(line.Line.Point1, lineDir, defaultUp * -1);
            var globalTransformationMatrix2 = GetGlobalTransformationMatrix(line.Line.Point2, lineDir * -1, defaultUp);
            var globalTransformationMatrix2B = GetGlobalTransformationMatrix(line.Line.Point2, lineDir * -1, defaultUp * -1);

            var list = new List<GraphicFace>();
            // Either flag may be false; with both false the returned list is empty.
            if (start)
            {
                var graphicFace1 = GenerateOneSidedArrowHead(ArrowHeadShapeTop, globalTransformationMatrix1, arrowHeadScaling, markupColor);
                var graphicFace1B = GenerateOneSidedArrowHead(ArrowHeadShapeTop, globalTransformationMatrix1B, arrowHeadScaling, markupColor);
                list.Add(graphicFace1);
                list.Add(graphicFace1B);
            }
            if (end)
            {
                var graphicFace2 = GenerateOneSidedArrowHead(ArrowHeadShapeTop, globalTransformationMatrix2, arrowHeadScaling, markupColor);
                var graphicFace2B = GenerateOneSidedArrowHead(ArrowHeadShapeTop, globalTransformationMatrix2B, arrowHeadScaling, markupColor);
                list.Add(graphicFace2);
                list.Add(graphicFace2B);
            }
            return list;
        }

        /// <summary>
        /// Scales the unit triangle uniformly by scalingFactor, then maps each corner from the
        /// local frame into model space and wraps the three points as one coloured face.
        /// </summary>
        private GraphicFace GenerateOneSidedArrowHead(Vector3[] arrowHeadShape, Matrix transformationMatrix, double scalingFactor, Color markupColor)
        {
            var list = new List<Point>();

            foreach (var vector in ArrowHeadShapeTop)
            {
                var unscaledPoint = new Point(vector[0] * scalingFactor, vector[1] * scalingFactor, vector[2] * scalingFactor);
                list.Add(transformationMatrix.Transform(unscaledPoint));
            }

            var polygon = new Polygon();
            polygon.Points.AddRange(list);
            return new GraphicFace(polygon, markupColor);
        }

        /// <summary>
        /// The frame's origin is the endpoint. Local X is line × up, so it is perpendicular to
        /// both, and local Y is X × line, so the triangle's local XZ plane contains the line. The
        /// matrix converts points from this frame into the global one.
        /// </summary>
        private Matrix GetGlobalTransformationMatrix(Point position, Vector line, Vector up)
        {
            var localCoordinateSystem = new CoordinateSystem
            {
                Origin = new Point(position.X, position.Y, position.Z)
            };

            // When line and up coincide their cross product is zero, so fixed global X and Y axes
            // stand in.
            if (line.Equals(up))
            {
                localCoordinateSystem.AxisX = new Vector(1, 0, 0);
                localCoordinateSystem.AxisY = new Vector(0, 1, 0);
            }
            else
            {
                localCoordinateSystem.AxisX = Vector.Cross(line, up);
                localCoordinateSystem.AxisY = Vector.Cross(localCoordinateSystem.AxisX, line);
            }

            var globalCoordinateSystem = new CoordinateSystem(new Point(0, 0, 0),
                        new Vector(1, 0, 0),
                        new Vector(0, 1, 0));

            return MatrixFactory.ByCoordinateSystems(localCoordinateSystem, globalCoordinateSystem);
        }
    }
}
