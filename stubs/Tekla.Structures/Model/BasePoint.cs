// Stand-in for the CAD host's model BasePoint: a named survey point of the project. A point's base-point
// coordinates are its model coordinates turned about Z by AngleToNorth (radians) and shifted by
// (EastWest, NorthSouth, Elevation); ConvertToBasePoint does that and ConvertFromBasePoint undoes it.
// A new base point becomes the project's with Insert.
using System;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    public class BasePoint
    {
        public Guid Guid { get; set; }

        public string Name { get; set; } = string.Empty;

        public double EastWest { get; set; }

        public double NorthSouth { get; set; }

        public double Elevation { get; set; }

        /// <summary>Radians.</summary>
        public double AngleToNorth { get; set; }

        /// <summary>The base point's axes and origin (where its coordinates are zero) in model coordinates.</summary>
        public CoordinateSystem GetCoordinateSystem()
        {
            return new CoordinateSystem(
                ConvertFromBasePoint(new Point(0, 0, 0)),
                new Vector(RotateAboutZ(new Point(1, 0, 0), -AngleToNorth)),
                new Vector(RotateAboutZ(new Point(0, 1, 0), -AngleToNorth)));
        }

        public Point ConvertToBasePoint(Point point)
        {
            var turned = RotateAboutZ(point, AngleToNorth);
            return new Point(turned.X + EastWest, turned.Y + NorthSouth, turned.Z + Elevation);
        }

        public Point ConvertFromBasePoint(Point point)
        {
            return RotateAboutZ(new Point(point.X - EastWest, point.Y - NorthSouth, point.Z - Elevation), -AngleToNorth);
        }

        /// <summary>Adds the base point to the open model's project; false without a name, or when the name is taken.</summary>
        public bool Insert()
        {
            var state = ModelState.Current;
            if (!state.IsOpen || string.IsNullOrEmpty(Name))
            {
                return false;
            }

            lock (state.BasePoints)
            {
                if (state.BasePoints.Exists(b => b.Name == Name))
                {
                    return false;
                }

                if (Guid == Guid.Empty)
                {
                    Guid = Guid.NewGuid();
                }

                state.BasePoints.Add(Copy());
            }

            return true;
        }

        internal BasePoint Copy() => (BasePoint)MemberwiseClone();

        // Counter-clockwise seen from +Z, as MatrixFactory.Rotate turns.
        private static Point RotateAboutZ(Point point, double angle)
        {
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            return new Point(point.X * cos - point.Y * sin, point.X * sin + point.Y * cos, point.Z);
        }
    }
}
