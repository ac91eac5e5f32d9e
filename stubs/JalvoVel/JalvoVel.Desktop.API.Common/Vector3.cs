// Stand-in for the desktop viewer's API Vector3: a point or direction of the viewer's camera.
namespace JalvoVel.Desktop.API.Common
{
    public class Vector3
    {
        public Vector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }
    }
}
