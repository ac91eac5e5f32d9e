/*
 * Builds a dimension markup between two points: a line, arrowhead faces at both ends and a text
 * label with the distance, each added to the lists inherited from MarkupBase. Both constructors
 * end in Initialize; the one taking data-model vectors passes a base point, the other passes null.
 */
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.ModelInternal;

namespace WelsaRo.Models
{
    public class MarkupDimension : MarkupBase
    {
        /// <summary>
        /// Takes Tekla points directly and passes no base point.
        /// </summary>
        public MarkupDimension(Point position1, Point position2, Color markupColor, bool isImperial)
        {
            Initialize(position1, position2, markupColor, isImperial, null);
        }

        public MarkupDimension(JalvoVel.Data.Models.Vector3 position1, JalvoVel.Data.Models.Vector3 position2, Color markupColor,
                bool isImperial, BasePoint basePoint)
        {
            // Each component is copied into a Tekla Point before the shared setup.
            var point1 = new Point(position1.X, position1.Y, position1.Z);
            var point2 = new Point(position2.X, position2.Y, position2.Z);
            Initialize(point1, point2, markupColor, isImperial, basePoint);
        }

        private void Initialize(Point measureStart, Point measureEnd, Color markupColor, bool isImperial, BasePoint basePoint)
        {
            var line = new LineSegment(measureStart, measureEnd);
            // Drawn line and label are in base-point coordinates; the distance uses the raw input
            // points.
            var measureLine = new GraphicLine(TransformLineSegmentByBasePoint(line, basePoint), markupColor, GraphicObjectContainer.LineWidth.LineWidth1);
            // The LineWidth1 given to the constructor is replaced by the inherited default width.
            measureLine.Width = DefaultLineWidth;

            GlobalLines.Add(measureLine);
            // A new utility keeps the default 0.075 ratio, so a 1000 mm line gets 75 mm
            // arrowheads.
            var arrowHeadUtility = new MarkupArrowHeadUtility();
            // Arrowheads at both ends, sized from the transformed line's length.
            GlobalFaces.AddRange(arrowHeadUtility.GenerateArrowHeads(measureLine, markupColor, true, true));

            var distance = Distance.PointToPoint(measureStart, measureEnd);
            // Label sits at the transformed midpoint of the points.
            var measureLabelPoint = TransformPointByBasePoint(new Point((measureStart.X + measureEnd.X) / 2,
                (measureStart.Y + measureEnd.Y) / 2,
                (measureStart.Z + measureEnd.Z) / 2), basePoint);
            // Metric text truncates toward zero: 1234.9 mm shows as 1234.
            var measureText = string.Format("{0}", (int)distance);
            // For imperial output the converter's text replaces the metric string, and it is given
            // the untruncated distance.
            if (isImperial)
            {
                var converter = new ConversionTool.UnitConverter(isImperial);
                measureText = converter.ConvertFromMmToCurrentUnits(distance);
            }

            var label = new GraphicText(measureText, measureLabelPoint, markupColor, DefaultTextSize);
            GlobalTexts.Add(label);
        }
    }
}
