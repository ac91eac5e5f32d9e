using System.Collections.Generic;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.ModelInternal;

namespace WelsaRo.Models
{
    /// <summary>
    /// A freehand stroke: one line for each segment, from its negative to its positive end.
    /// </summary>
    public class MarkupSegments : MarkupBase
    {
        public MarkupSegments(IList<JalvoVel.Data.Models.Segment3> segments, Color markupColor, BasePoint basePoint)
        {
            foreach (var segment in segments)
            {
                var start = new Point(segment.NegativeEnd.X, segment.NegativeEnd.Y, segment.NegativeEnd.Z);
                var end = new Point(segment.PositiveEnd.X, segment.PositiveEnd.Y, segment.PositiveEnd.Z);
                var line = new GraphicLine(TransformLineSegmentByBasePoint(new LineSegment(start, end), basePoint), markupColor, GraphicObjectContainer.LineWidth.LineWidth1);
                line.Width = DefaultLineWidth;
                GlobalLines.Add(line);
            }
        }
    }
}
