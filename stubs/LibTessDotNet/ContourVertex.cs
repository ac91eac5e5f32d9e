// Stand-in for LibTessDotNet's ContourVertex: one vertex of a contour, by its position.
namespace LibTessDotNet
{
    public struct ContourVertex
    {
        public Vec3 Position;
    }
}
