/*
 * Draws a dimension between two picked positions: the measured line with arrowheads at both ends,
 * the picked reference edges when present, and a label with the length at the midpoint. The
 * pick-based constructor turns data-model picks into points and segments. When both picks are
 * parallel edges not on one line, it moves the start onto the start edge so the dimension spans
 * the perpendicular gap. Initialize then applies the base point and fills the inherited line, face
 * and text lists.
 */
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.ModelInternal;
using JalvoVel.Data.Models;
using Color = Tekla.Structures.Model.UI.Color;

namespace WelsaRo.Models
{
    public class MarkupMeasurement : MarkupBase
    {
        public MarkupMeasurement(LineSegment startLineSegment, LineSegment endLineSegment, Point measureStart, Point measureEnd, Color markupColor,
            bool isImperial)
        {
            Initialize(startLineSegment, endLineSegment, measureStart, measureEnd, markupColor, isImperial, null);
        }

        /// <summary>
        /// If either pick yields no point the constructor returns early, leaving all lists empty
        /// and the measure points null.
        /// </summary>
        public MarkupMeasurement(MeasurementPick tcdStartPick, MeasurementPick tcdEndPick, Color markupColor, bool isImperial, BasePoint basePoint)
        {
            var measureStart = GetPickPoint(tcdStartPick);
            var measureEnd = GetPickPoint(tcdEndPick);
            LineSegment startLineSegment = null;
            LineSegment endLineSegment = null;

            // For both edges, PositiveEnd becomes Point1 and NegativeEnd becomes Point2.
            if (tcdStartPick.LineSegment != null)
            {
                var point1 = new Point(tcdStartPick.LineSegment.PositiveEnd.X, tcdStartPick.LineSegment.PositiveEnd.Y,
                    tcdStartPick.LineSegment.PositiveEnd.Z);
                var point2 = new Point(tcdStartPick.LineSegment.NegativeEnd.X, tcdStartPick.LineSegment.NegativeEnd.Y,
                    tcdStartPick.LineSegment.NegativeEnd.Z);
                startLineSegment = new LineSegment(point1, point2);
            }

            if (tcdEndPick.LineSegment != null)
            {
                var point3 = new Point(tcdEndPick.LineSegment.PositiveEnd.X, tcdEndPick.LineSegment.PositiveEnd.Y, tcdEndPick.LineSegment.PositiveEnd.Z);
                var point4 = new Point(tcdEndPick.LineSegment.NegativeEnd.X, tcdEndPick.LineSegment.NegativeEnd.Y, tcdEndPick.LineSegment.NegativeEnd.Z);
                endLineSegment = new LineSegment(point3, point4);
            }

            if (measureEnd == null)
            {
                return;
            }

            if (startLineSegment != null && endLineSegment != null)
            {
                // The projection applies only to parallel edges that do not lie on one line.
                if (Parallel.LineSegmentToLineSegment(startLineSegment, endLineSegment) && !AreInline(startLineSegment, endLineSegment))
                {
                    // The sign of this direction does not change the result, since the direction
                    // enters the projection twice.
                    var startSegment = new Vector(startLineSegment.Point1 - measureEnd).GetLength() > new Vector(startLineSegment.Point2 - measureEnd).GetLength()
                        ? new Vector(startLineSegment.Point2 - startLineSegment.Point1)
                        : new Vector(startLineSegment.Point1 - startLineSegment.Point2);

                    // Projects measureEnd onto the start edge's line. With edge (0,0,0)-(1000,0,0)
                    // and end (400,300,0), the direction is (-1000,0,0), t is (400,0,0), and the
                    // start becomes (400,0,0), so the measured distance is 300.
                    var t = new Vector(measureEnd - startLineSegment.Point1).Dot(startSegment) / System.Math.Pow(startSegment.GetLength(), 2) * startSegment;
                    measureStart = startLineSegment.Point1 + t;
                }
            }

            if (measureStart == null)
            {
                return;
            }

            Initialize(startLineSegment, endLineSegment, measureStart, measureEnd, markupColor, isImperial, basePoint);
        }

        public Point MeasureStart { get; private set; }

        public Point MeasureEnd { get; private set; }

        public LineSegment StartLineSegment { get; private set; }

        public LineSegment EndLineSegment { get; private set; }

        /// <summary>
        /// Points and edges are moved by the base point before any geometry is built, so the length
        /// shown is measured in the converted coordinates.
        /// </summary>
        private void Initialize(LineSegment startLineSegment, LineSegment endLineSegment, Point measureStart, Point measureEnd, Color markupColor,
            bool isImperial, BasePoint basePoint)
        {
            MeasureStart = TransformPointByBasePoint(measureStart, basePoint);
            MeasureEnd = TransformPointByBasePoint(measureEnd, basePoint);
            StartLineSegment = TransformLineSegmentByBasePoint(startLineSegment, basePoint);
            EndLineSegment = TransformLineSegmentByBasePoint(endLineSegment, basePoint);

            if (StartLineSegment != null)
            {
                var startLine = new GraphicLine(StartLineSegment, markupColor, GraphicObjectContainer.LineWidth.LineWidth1);
                startLine.Width = DefaultLineWidth;
                GlobalLines.Add(startLine);
            }

            if (EndLineSegment != null)
            {
                var endLine = new GraphicLine(EndLineSegment, markupColor, GraphicObjectContainer.LineWidth.LineWidth1);
                endLine.Width = DefaultLineWidth;
                GlobalLines.Add(endLine);
            }

            var measureLine = new GraphicLine(new LineSegment(MeasureStart, MeasureEnd), markupColor, GraphicObjectContainer.LineWidth.LineWidth1);
            measureLine.Width = DefaultLineWidth;
            GlobalLines.Add(measureLine);
            var arrowHeadUtility = new MarkupArrowHeadUtility();
            // Both ends get heads sized from this measure line's length.
            GlobalFaces.AddRange(arrowHeadUtility.GenerateArrowHeads(measureLine, markupColor, true, true));

            var distance = Distance.PointToPoint(MeasureStart, MeasureEnd);
            var measureLabelPoint = new Point((MeasureStart.X + MeasureEnd.X) / 2,
                (MeasureStart.Y + MeasureEnd.Y) / 2,
                (MeasureStart.Z + MeasureEnd.Z) / 2);
            // Metric text truncates to a whole number, so 2999.7 shows as 2999.
            var measureText = string.Format("{0}", (int)distance);
            if (isImperial)
            {
                var converter = new ConversionTool.UnitConverter(isImperial);
                measureText = converter.ConvertFromMmToCurrentUnits(distance);
            }

            var label = new GraphicText(measureText, measureLabelPoint, markupColor, DefaultTextSize);
            GlobalTexts.Add(label);
        }

        /// <summary>
        /// A Line pick uses its negative end. Pick types not listed give null, which makes the
        /// constructor stop.
        /// </summary>
        private Point GetPickPoint(MeasurementPick pick)
        {
            switch (pick.Type)
            {
                case MeasurementPickType.Point:
                case MeasurementPickType.ArbitraryEdge:
                    return new Point(pick.Point.X, pick.Point.Y, pick.Point.Z);
                case MeasurementPickType.Plane:
                    return new Point(pick.Plane.Point.X, pick.Plane.Point.Y, pick.Plane.Point.Z);
                case MeasurementPickType.Line:
                    return new Point(pick.LineSegment.NegativeEnd.X, pick.LineSegment.NegativeEnd.Y, pick.LineSegment.NegativeEnd.Z);
                case MeasurementPickType.BeamAxis:
                    return new Point(pick.Line.Origin.X, pick.Line.Origin.Y, pick.Line.Origin.Z);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Two parallel segments lie on one line when the segment from seg1's first point to seg2's
        /// first point is also parallel to seg1.
        /// </summary>
        private bool AreInline(LineSegment seg1, LineSegment seg2)
        {
            if (!Parallel.LineSegmentToLineSegment(seg1, seg2))
            {
                return false;
            }

            var checkerLine = new LineSegment(seg1.Point1, seg2.Point1);
            return Parallel.LineSegmentToLineSegment(seg1, checkerLine);
        }
    }
}
