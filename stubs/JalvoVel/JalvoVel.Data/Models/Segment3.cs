// Stands in for the cloud service's data model: a line segment.
namespace JalvoVel.Data.Models
{
    public class Segment3
    {
        public Vector3 PositiveEnd { get; set; }

        public Vector3 NegativeEnd { get; set; }
    }
}
