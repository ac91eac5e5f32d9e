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

        /// <summary>Scales this vector in place to unit length; a zero vector stays zero. Returns the new length.</summary>
        public double Normalize() => Normalize(1.0);

        /// <summary>Scales this vector in place to the given length; a zero vector stays zero.</summary>
        public double Normalize(double newLength)
        {
            var length = GetLength();
            if (length == 0) return 0;
            X = X / length * newLength;
            Y = Y / length * newLength;
            Z = Z / length * newLength;
            return newLength;
        }

        public double Dot(Vector other) => Dot(this, other);

        public static double Dot(Vector a, Vector b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        public Vector Cross(Vector other) => Cross(this, other);

        public static Vector Cross(Vector a, Vector b) =>
            new Vector(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        public static Vector operator *(Vector v, double factor) => new Vector(v.X * factor, v.Y * factor, v.Z * factor);

        public static Vector operator *(double factor, Vector v) => v * factor;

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
