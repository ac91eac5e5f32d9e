// Stand-in for the CAD host's Tekla.Structures.Geometry3d.Line: an infinite line through two points.
namespace Tekla.Structures.Geometry3d
{
    public class Line
    {
        public Point Origin { get; set; }

        public Vector Direction { get; set; }

        public Line(Point point, Vector direction)
        {
            Origin = new Point(point);
            Direction = new Vector(direction);
        }

        public Line(Point point1, Point point2)
        {
            Origin = new Point(point1);
            Direction = point2 - point1;
        }
    }
}
