// Stand-in for the CAD host's Geometry3d.Plane: the callers only name it (in using aliases), so it holds nothing.
namespace Tekla.Structures.Geometry3d
{
    public class Plane
    {
    }
}
