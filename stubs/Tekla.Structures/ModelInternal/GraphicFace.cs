// Stand-in for the CAD host's temporary graphics GraphicFace: a filled, coloured polygon.
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model.UI;

namespace Tekla.Structures.ModelInternal
{
    public class GraphicFace
    {
        public GraphicFace(Polygon polygon, Color color)
        {
            Polygon = polygon;
            Color = color;
        }

        public Polygon Polygon { get; set; }

        public Color Color { get; set; }
    }
}
