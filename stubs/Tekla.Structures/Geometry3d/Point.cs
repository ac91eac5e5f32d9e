// Stand-in for the CAD host's Tekla.Structures.Geometry3d.Point: a 3-D point in double precision.
namespace Tekla.Structures.Geometry3d
{
    public class Point
    {
        public double X;
        public double Y;
        public double Z;

        public Point() { }

        public Point(double x, double y, double z = 0) { X = x; Y = y; Z = z; }

        public Point(Point point) : this(point.X, point.Y, point.Z) { }

        public override string ToString() => $"({X}, {Y}, {Z})";
    }
}
