// Stands in for the cloud service's data model: a plane through a point.
namespace JalvoVel.Data.Models
{
    public class Plane3
    {
        public Vector3 Point { get; set; }

        public Vector3 Normal { get; set; }
    }
}
