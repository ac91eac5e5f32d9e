// Stand-in for the CAD host's Geometry3d.PolyLine: the points of a polyline, in order.
using System.Collections;

namespace Tekla.Structures.Geometry3d
{
    public class PolyLine
    {
        public ArrayList Points { get; set; } = new ArrayList();
    }
}
