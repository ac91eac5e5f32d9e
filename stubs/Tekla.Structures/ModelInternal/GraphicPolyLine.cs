// Stand-in for the CAD host's temporary graphics GraphicPolyLine: a coloured polyline, black unless coloured.
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model.UI;

namespace Tekla.Structures.ModelInternal
{
    public class GraphicPolyLine
    {
        public Color Color { get; set; } = new Color(0, 0, 0);

        public PolyLine PolyLine { get; set; } = new PolyLine();

        public int Width { get; set; } = 1;
    }
}
