// Stand-in for the CAD host's Geometry3d.Polygon: the corner points of a planar polygon, in order.
using System.Collections;

namespace Tekla.Structures.Geometry3d
{
    public class Polygon
    {
        public ArrayList Points { get; set; } = new ArrayList();
    }
}
