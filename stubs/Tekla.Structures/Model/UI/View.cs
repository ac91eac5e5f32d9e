// Stand-in for the CAD host's UI View: a model view of the host, with its camera, projection and clip planes.
// Its camera and clip planes are kept in global coordinates.
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model.UI
{
    public class View
    {
        public enum ViewProjectionType
        {
            ORTHOGONAL_PROJECTION,
            PERSPECTIVE_PROJECTION
        }

        internal readonly List<ClipPlane> ClipPlanes = new List<ClipPlane>();

        // The camera: where it stands, where it looks and which way is up; a default view looks down at the
        // XY plane with Y up.
        internal Point CameraLocation = new Point(0, 0, 10000);
        internal Vector CameraDirection = new Vector(0, 0, -1);
        internal Vector CameraUp = new Vector(0, 1, 0);
        internal double FieldOfView = System.Math.PI / 4;
        internal double ZoomFactor = 1;

        /// <summary>ID 0 until the view is opened in the host (ViewHandler.Open).</summary>
        public Identifier Identifier { get; set; } = new Identifier();

        public string Name { get; set; }

        public ViewProjectionType ViewProjection { get; set; }

        /// <summary>The screen axes in the model: X to the right, Y up, origin at the camera.</summary>
        public CoordinateSystem DisplayCoordinateSystem =>
            new CoordinateSystem(new Point(CameraLocation), Vector.Cross(CameraDirection, CameraUp).GetNormal(), CameraUp.GetNormal());

        /// <summary>The view's clip planes in the current work plane.</summary>
        public ClipPlaneCollection GetClipPlanes()
        {
            lock (ClipPlanes)
            {
                return new ClipPlaneCollection(ClipPlanes.ConvertAll(ClipPlane.FromRecord));
            }
        }

        public bool IsPerspectiveViewProjection() => ViewProjection == ViewProjectionType.PERSPECTIVE_PROJECTION;
    }
}
