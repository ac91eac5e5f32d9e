// Stand-in for LibTessDotNet's Vec3: a single-precision 3-D position.
namespace LibTessDotNet
{
    public struct Vec3
    {
        public float X;
        public float Y;
        public float Z;
    }
}
