// Stand-in for the CAD host's Tekla.Structures.Geometry3d.Vector: a 3-D direction, real math.
using System;

namespace Tekla.Structures.Geometry3d
{
    public class Vector : Point
    {
        public Vector() { }

        public Vector(double x, double y, double z) : base(x, y, z) { }

        public Vector(Point point) : base(point) { }

        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);

        public Vector GetNormal()
        {
            var length = GetLength();
            return length == 0 ? new Vector(0, 0, 0) : new Vector(X / length, Y / length, Z / length);
        }

        /// <summary>Unsigned angle in radians, 0..pi; NaN when either vector is zero.</summary>
        public double GetAngleBetween(Vector other)
        {
            var lengths = GetLength() * other.GetLength();
            if (lengths == 0) return double.NaN;
            var cos = (X * other.X + Y * other.Y + Z * other.Z) / lengths;
            return Math.Acos(Math.Max(-1, Math.Min(1, cos)));
        }
    }
}
