// Stand-in for the CAD host's Tekla.Structures.Geometry3d.LineSegment: a segment between two points.
namespace Tekla.Structures.Geometry3d
{
    public class LineSegment
    {
        public Point Point1 { get; set; }

        public Point Point2 { get; set; }

        /// <summary>Both ends at the origin until set.</summary>
        public LineSegment() : this(new Point(), new Point()) { }

        public double Length() => Distance.PointToPoint(Point1, Point2);

        /// <summary>The vector from Point1 to Point2, as long as the segment (not a unit vector); zero when the ends meet.</summary>
        public Vector GetDirectionVector() => Point2 - Point1;

        public LineSegment(Point point1, Point point2)
        {
            Point1 = point1;
            Point2 = point2;
        }
    }
}
