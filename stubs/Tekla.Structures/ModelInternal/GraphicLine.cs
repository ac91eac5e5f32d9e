// Stand-in for the CAD host's temporary graphics GraphicLine: a coloured line segment.
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model.UI;

namespace Tekla.Structures.ModelInternal
{
    public class GraphicLine
    {
        public GraphicLine(LineSegment line, Color color, GraphicObjectContainer.LineWidth width)
        {
            Line = line;
            Color = color;
            Width = width;
        }

        public LineSegment Line { get; set; }

        public Color Color { get; set; }

        public GraphicObjectContainer.LineWidth Width { get; set; }
    }
}
