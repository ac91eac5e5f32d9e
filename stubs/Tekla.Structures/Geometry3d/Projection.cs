// Stand-in for the CAD host's Geometry3d.Projection: orthogonal projection of a point.
namespace Tekla.Structures.Geometry3d
{
    public static class Projection
    {
        /// <summary>The foot of the perpendicular from the point to the line; null when the line has no direction.</summary>
        public static Point PointToLine(Point point, Line line)
        {
            var d = line.Direction;
            var lengthSquared = Vector.Dot(d, d);
            if (lengthSquared == 0)
            {
                return null;
            }

            var t = Vector.Dot(point - line.Origin, d) / lengthSquared;
            return line.Origin + (Point)(d * t);
        }
    }
}
