// Stands in for the cloud service's data model: an infinite line.
namespace JalvoVel.Data.Models
{
    public class Line3
    {
        public Vector3 Origin { get; set; }

        public Vector3 Direction { get; set; }
    }
}
