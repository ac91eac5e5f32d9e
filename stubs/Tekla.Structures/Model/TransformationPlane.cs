// Stand-in for the CAD host's Tekla.Structures.Model.TransformationPlane: a work plane given by a coordinate system
// in global coordinates.
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    public class TransformationPlane
    {
        private readonly CoordinateSystem system;

        /// <summary>The global plane.</summary>
        public TransformationPlane() : this(new CoordinateSystem()) { }

        public TransformationPlane(Point origin, Vector axisX, Vector axisY) : this(new CoordinateSystem(origin, axisX, axisY)) { }

        public TransformationPlane(CoordinateSystem coordinateSystem)
        {
            system = new CoordinateSystem(new Point(coordinateSystem.Origin), new Vector(coordinateSystem.AxisX), new Vector(coordinateSystem.AxisY));
        }

        /// <summary>Maps the plane's local coordinates to global ones, as the callers use it: (0,0,0) gives the plane's
        /// origin and the unit points give its axes.</summary>
        public Matrix TransformationMatrixToLocal => MatrixFactory.FromCoordinateSystem(system);

        /// <summary>The origin and axes, so equal planes give equal texts.</summary>
        public override string ToString() => $"{system.Origin} {system.AxisX} {system.AxisY}";

        internal Point ToGlobal(Point local) => MatrixFactory.FromCoordinateSystem(system).Transform(local);

        internal Point ToLocal(Point global) => MatrixFactory.ToCoordinateSystem(system).Transform(global);

        internal Vector DirectionToGlobal(Vector local) => ToGlobal(local) - ToGlobal(new Point());

        internal Vector DirectionToLocal(Vector global) => ToLocal(global) - ToLocal(new Point());
    }
}
