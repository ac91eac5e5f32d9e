// Stand-in for the CAD host's Tekla.Structures.Geometry3d.CoordinateSystem: an origin and X/Y axes.
namespace Tekla.Structures.Geometry3d
{
    public class CoordinateSystem
    {
        public Point Origin { get; set; }

        public Vector AxisX { get; set; }

        public Vector AxisY { get; set; }

        public CoordinateSystem() : this(new Point(), new Vector(1, 0, 0), new Vector(0, 1, 0)) { }

        /// <summary>Keeps the given objects, so callers that change them change this system.</summary>
        public CoordinateSystem(Point origin, Vector axisX, Vector axisY)
        {
            Origin = origin;
            AxisX = axisX;
            AxisY = axisY;
        }
    }
}
