// Stands in for the cloud service's data model: a line between two positions.
namespace JalvoVel.Data.Models
{
    public class SegmentMarkup : Markup
    {
        public Vector3 Position { get; set; }

        public Vector3 Position2 { get; set; }

        public SegmentEndType End1Type { get; set; }

        public SegmentEndType End2Type { get; set; }
    }
}
