using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.ModelInternal;

namespace WelsaRo.Models
{
    /// <summary>
    /// A straight line from StartPoint to EndPoint, with an arrowhead at each end of type Arrow.
    /// </summary>
    public class MarkupSegment : MarkupBase
    {
        public MarkupSegment(Point startPoint, Point endPoint, Color markupColor, SegmentEndType end1Type, SegmentEndType end2Type)
        {
            Initialize(startPoint, endPoint, markupColor, end1Type, end2Type, null);
        }

        public MarkupSegment(JalvoVel.Data.Models.Vector3 position1, JalvoVel.Data.Models.Vector3 position2, Color markupColor,
            SegmentEndType end1Type, SegmentEndType end2Type, BasePoint basePoint)
        {
            var point1 = new Point(position1.X, position1.Y, position1.Z);
            var point2 = new Point(position2.X, position2.Y, position2.Z);
            Initialize(point1, point2, markupColor, end1Type, end2Type, basePoint);
        }

        public Point StartPoint { get; private set; }

        public Point EndPoint { get; private set; }

        private void Initialize(Point startPoint, Point endPoint, Color markupColor, SegmentEndType end1Type, SegmentEndType end2Type, BasePoint basePoint)
        {
            StartPoint = TransformPointByBasePoint(startPoint, basePoint);
            EndPoint = TransformPointByBasePoint(endPoint, basePoint);

            var line = new GraphicLine(new LineSegment(StartPoint, EndPoint), markupColor, GraphicObjectContainer.LineWidth.LineWidth1);
            line.Width = DefaultLineWidth;
            GlobalLines.Add(line);

            var arrowHeadUtility = new MarkupArrowHeadUtility();
            GlobalFaces.AddRange(arrowHeadUtility.GenerateArrowHeads(line, markupColor, end1Type == SegmentEndType.Arrow, end2Type == SegmentEndType.Arrow));
        }
    }
}
