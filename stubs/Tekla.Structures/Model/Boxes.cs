// Part of the stand-in of the CAD host's model: axis-aligned boxes of model objects, between the current work
// plane and global coordinates.
using System;
using System.Linq;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    internal static class Boxes
    {
        /// <summary>The global box around a box given in the plane (its eight corners turned into global coordinates).</summary>
        internal static AABB ToGlobal(TransformationPlane plane, Point min, Point max) => Around(Corners(min, max).Select(plane.ToGlobal).ToArray());

        /// <summary>The box in the plane around a global box.</summary>
        internal static AABB ToLocal(TransformationPlane plane, AABB box) => Around(Corners(box.MinPoint, box.MaxPoint).Select(plane.ToLocal).ToArray());

        internal static AABB Around(params Point[] points) => new AABB
        {
            MinPoint = new Point(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
            MaxPoint = new Point(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z))
        };

        internal static bool Meet(AABB a, AABB b) =>
            a.MinPoint.X <= b.MaxPoint.X && b.MinPoint.X <= a.MaxPoint.X &&
            a.MinPoint.Y <= b.MaxPoint.Y && b.MinPoint.Y <= a.MaxPoint.Y &&
            a.MinPoint.Z <= b.MaxPoint.Z && b.MinPoint.Z <= a.MaxPoint.Z;

        private static Point[] Corners(Point a, Point b) =>
            (from x in new[] { a.X, b.X } from y in new[] { a.Y, b.Y } from z in new[] { a.Z, b.Z } select new Point(x, y, z)).ToArray();
    }
}
