// Stand-in for the CAD host's Geometry3d.GeometricPlane: a plane through an origin, spanned by two axes.
namespace Tekla.Structures.Geometry3d
{
    public class GeometricPlane
    {
        public GeometricPlane(Point origin, Vector axisX, Vector axisY)
        {
            Origin = origin;
            Normal = Vector.Cross(axisX, axisY).GetNormal();
        }

        public Point Origin { get; set; }

        /// <summary>The unit normal, X cross Y; zero when the axes are parallel.</summary>
        public Vector Normal { get; set; }
    }
}
