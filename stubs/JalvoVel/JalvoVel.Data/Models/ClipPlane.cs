// Stands in for the cloud service's data model: a clip plane of a view.
namespace JalvoVel.Data.Models
{
    public class ClipPlane
    {
        public Vector3 Direction { get; set; }

        public Vector3 Location { get; set; }

        public string Identifier { get; set; }
    }
}
