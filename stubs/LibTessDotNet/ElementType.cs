// Stand-in for LibTessDotNet's ElementType: the form of the tessellation output.
namespace LibTessDotNet
{
    public enum ElementType
    {
        Polygons
    }
}
