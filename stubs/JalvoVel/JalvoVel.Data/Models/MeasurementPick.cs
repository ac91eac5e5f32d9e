// Stands in for the cloud service's data model: one end of a measurement and what it was picked on.
namespace JalvoVel.Data.Models
{
    public class MeasurementPick
    {
        public Vector3 Point { get; set; }

        public Line3 Line { get; set; }

        public Segment3 LineSegment { get; set; }

        public Plane3 Plane { get; set; }

        public string ReferenceObject { get; set; }

        public MeasurementPickType Type { get; set; }
    }
}
