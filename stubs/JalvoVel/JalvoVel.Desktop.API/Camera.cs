// Stand-in for the desktop viewer's API Camera: where the viewer's camera stands and looks.
using JalvoVel.Desktop.API.Common;

namespace JalvoVel.Desktop.API
{
    public class Camera
    {
        public Vector3 Direction { get; set; } = new Vector3(0, 0, -1);

        public Vector3 Location { get; set; } = new Vector3(0, 0, 0);

        public Vector3 Up { get; set; } = new Vector3(0, 1, 0);

        public ProjectionType ProjectionType { get; set; }

        public double ViewAngle { get; set; }

        public double ViewScale { get; set; }

        internal Camera Copy() => (Camera)MemberwiseClone();
    }
}
