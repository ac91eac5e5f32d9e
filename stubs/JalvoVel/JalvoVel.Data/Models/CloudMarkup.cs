// Stands in for the cloud service's data model: a revision cloud in a plane.
namespace JalvoVel.Data.Models
{
    public class CloudMarkup : Markup
    {
        public Vector3 Position { get; set; }

        public Plane3 Plane { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }
    }
}
