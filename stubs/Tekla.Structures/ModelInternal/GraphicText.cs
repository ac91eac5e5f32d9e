// Stand-in for the CAD host's temporary graphics GraphicText: a coloured text at a model point.
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model.UI;

namespace Tekla.Structures.ModelInternal
{
    public class GraphicText
    {
        public GraphicText(string text, Point location, Color color, double size)
        {
            Text = text;
            Location = location;
            Color = color;
            Size = size;
        }

        public string Text { get; set; }

        public Point Location { get; set; }

        public Color Color { get; set; }

        public double Size { get; set; }
    }
}
