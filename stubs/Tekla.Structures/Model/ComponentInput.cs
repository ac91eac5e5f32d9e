// Stand-in for the CAD host's Tekla.Structures.Model.ComponentInput: the points a component is inserted with.
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    public class ComponentInput
    {
        internal readonly List<Point> Points = new List<Point>();

        public bool AddOneInputPosition(Point point)
        {
            if (point == null) return false;
            Points.Add(point);
            return true;
        }
    }
}
