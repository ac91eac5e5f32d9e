// Stand-in for the CAD host's Tekla.Structures.Geometry3d.MatrixFactory: transforms between coordinate systems.
namespace Tekla.Structures.Geometry3d
{
    public static class MatrixFactory
    {
        /// <summary>Global coordinates into the system's local ones.</summary>
        public static Matrix ToCoordinateSystem(CoordinateSystem coordinateSystem)
        {
            var axes = GetAxes(coordinateSystem);
            var o = coordinateSystem.Origin;
            var r = new double[3, 3];
            var t = new double[3];
            for (int i = 0; i < 3; i++)
            {
                r[i, 0] = axes[i].X;
                r[i, 1] = axes[i].Y;
                r[i, 2] = axes[i].Z;
                t[i] = -(axes[i].X * o.X + axes[i].Y * o.Y + axes[i].Z * o.Z);
            }
            return new Matrix(r, t);
        }

        /// <summary>The system's local coordinates into global ones.</summary>
        public static Matrix FromCoordinateSystem(CoordinateSystem coordinateSystem)
        {
            var axes = GetAxes(coordinateSystem);
            var o = coordinateSystem.Origin;
            var r = new double[3, 3];
            for (int j = 0; j < 3; j++)
            {
                r[0, j] = axes[j].X;
                r[1, j] = axes[j].Y;
                r[2, j] = axes[j].Z;
            }
            return new Matrix(r, new[] { o.X, o.Y, o.Z });
        }

        /// <summary>Turns points by the angle (radians) about the axis through the origin, counter-clockwise seen from its tip.</summary>
        public static Matrix Rotate(double angle, Vector axis)
        {
            var u = axis.GetNormal();
            double c = System.Math.Cos(angle), s = System.Math.Sin(angle), k = 1 - c;
            var r = new[,]
            {
                { c + u.X * u.X * k, u.X * u.Y * k - u.Z * s, u.X * u.Z * k + u.Y * s },
                { u.Y * u.X * k + u.Z * s, c + u.Y * u.Y * k, u.Y * u.Z * k - u.X * s },
                { u.Z * u.X * k - u.Y * s, u.Z * u.Y * k + u.X * s, c + u.Z * u.Z * k }
            };
            return new Matrix(r, new double[3]);
        }

        /// <summary>Coordinates local to the first system into coordinates local to the second.</summary>
        public static Matrix ByCoordinateSystems(CoordinateSystem from, CoordinateSystem to)
        {
            return FromCoordinateSystem(from).Then(ToCoordinateSystem(to));
        }

        // Unit X, then Z = X x Y and Y = Z x X, so a slightly skewed Y still gives a right-handed frame.
        private static Vector[] GetAxes(CoordinateSystem coordinateSystem)
        {
            var x = coordinateSystem.AxisX.GetNormal();
            var z = x.Cross(coordinateSystem.AxisY).GetNormal();
            var y = z.Cross(x);
            return new[] { x, y, z };
        }
    }
}
