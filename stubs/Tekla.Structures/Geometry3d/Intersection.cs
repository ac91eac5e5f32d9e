// Stand-in for the CAD host's Tekla.Structures.Geometry3d.Intersection: closest points of two lines.
namespace Tekla.Structures.Geometry3d
{
    public static class Intersection
    {
        /// <summary>
        /// The shortest segment between the lines, Point1 on the first and Point2 on the second (one
        /// point twice when they meet); null when the lines are parallel or a direction is zero.
        /// </summary>
        public static LineSegment LineToLine(Line line1, Line line2)
        {
            Vector d1 = line1.Direction, d2 = line2.Direction;
            Vector w = line1.Origin - line2.Origin;
            double a = d1.Dot(d1), b = d1.Dot(d2), c = d2.Dot(d2), d = d1.Dot(w), e = d2.Dot(w);
            double denominator = a * c - b * b;
            if (a == 0 || c == 0 || denominator <= 1e-12 * a * c)
            {
                return null;
            }
            double s = (b * e - c * d) / denominator;
            double t = (a * e - b * d) / denominator;
            return new LineSegment(line1.Origin + (Point)(d1 * s), line2.Origin + (Point)(d2 * t));
        }
    }
}
