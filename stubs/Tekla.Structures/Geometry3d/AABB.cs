// Stand-in for the CAD host's Geometry3d.AABB: an axis-aligned box between a minimum and a maximum point.
namespace Tekla.Structures.Geometry3d
{
    public class AABB
    {
        public Point MinPoint { get; set; } = new Point();

        public Point MaxPoint { get; set; } = new Point();
    }
}
