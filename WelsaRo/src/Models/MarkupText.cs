using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.ModelInternal;

namespace WelsaRo.Models
{
    /// <summary>
    /// A text at TextPosition with a leader line to LeadPoint, which ends in an arrowhead at the
    /// lead point when the end type is Arrow.
    /// </summary>
    public class MarkupText : MarkupBase
    {
        public MarkupText(Point leadPoint, Point textPosition, string text, Color markupColor, SegmentEndType endType)
        {
            Initialize(leadPoint, textPosition, text, markupColor, endType, null);
        }

        public MarkupText(JalvoVel.Data.Models.Vector3 textPosition, JalvoVel.Data.Models.Vector3 leadPosition, string text, Color markupColor,
            SegmentEndType endType, BasePoint basePoint)
        {
            var leadPoint = new Point(leadPosition.X, leadPosition.Y, leadPosition.Z);
            var textPoint = new Point(textPosition.X, textPosition.Y, textPosition.Z);
            Initialize(leadPoint, textPoint, text, markupColor, endType, basePoint);
        }

        public Point LeadPoint { get; private set; }

        public Point TextPosition { get; private set; }

        public string Text { get; private set; }

        private void Initialize(Point leadPoint, Point textPosition, string text, Color markupColor, SegmentEndType endType, BasePoint basePoint)
        {
            LeadPoint = TransformPointByBasePoint(leadPoint, basePoint);
            TextPosition = TransformPointByBasePoint(textPosition, basePoint);
            Text = text;

            // The arrowhead of a line's first point faces away from the line, so the leader starts
            // at the lead point.
            var leader = new GraphicLine(new LineSegment(LeadPoint, TextPosition), markupColor, GraphicObjectContainer.LineWidth.LineWidth1);
            leader.Width = DefaultLineWidth;
            GlobalLines.Add(leader);

            var arrowHeadUtility = new MarkupArrowHeadUtility();
            GlobalFaces.AddRange(arrowHeadUtility.GenerateArrowHeads(leader, markupColor, endType == SegmentEndType.Arrow, false));

            GlobalTexts.Add(new GraphicText(Text, TextPosition, markupColor, DefaultTextSize));
        }
    }
}
