// Stand-in for the CAD host's Geometry3d.Parallel: whether two directions are parallel.
using System;

namespace Tekla.Structures.Geometry3d
{
    public static class Parallel
    {
        /// <summary>The angle, in radians, under which two directions count as parallel.</summary>
        public const double AngularTolerance = 1e-4;

        /// <summary>True when the segments run in the same or opposite direction; false for a zero-length segment.</summary>
        public static bool LineSegmentToLineSegment(LineSegment segment1, LineSegment segment2)
        {
            var d1 = segment1.Point2 - segment1.Point1;
            var d2 = segment2.Point2 - segment2.Point1;
            var lengths = d1.GetLength() * d2.GetLength();
            if (lengths == 0)
            {
                return false;
            }

            return Vector.Cross(d1, d2).GetLength() / lengths <= Math.Sin(AngularTolerance);
        }
    }
}
