// Stand-in for the CAD host's Tekla.Structures.Geometry3d.Point: a 3-D point in double precision.
using System;

namespace Tekla.Structures.Geometry3d
{
    public class Point
    {
        /// <summary>Tolerance of AreEqual and Equals.</summary>
        public const double EPSILON_SQUARED = 1e-12;

        public double X;
        public double Y;
        public double Z;

        public Point() { }

        public Point(double x, double y, double z = 0) { X = x; Y = y; Z = z; }

        public Point(Point point) : this(point.X, point.Y, point.Z) { }

        public static Point operator +(Point a, Point b) => new Point(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static Vector operator -(Point a, Point b) => new Vector(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        /// <summary>True when the points lie within 1e-6 of each other.</summary>
        public static bool AreEqual(Point a, Point b)
        {
            if (a is null || b is null) return a is null && b is null;
            double dx = a.X - b.X, dy = a.Y - b.Y, dz = a.Z - b.Z;
            return dx * dx + dy * dy + dz * dz < EPSILON_SQUARED;
        }

        public override bool Equals(object obj) => obj is Point other && AreEqual(this, other);

        // Equal points may differ within the tolerance, so no coordinate goes into the hash.
        public override int GetHashCode() => 0;

        public override string ToString() => $"({X}, {Y}, {Z})";
    }
}
