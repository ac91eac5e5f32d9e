// Stands in for the cloud service's data model: what a measurement end was picked on.
namespace JalvoVel.Data.Models
{
    public enum MeasurementPickType
    {
        Point,
        Plane,
        Line,
        BeamAxis,
        ArbitraryEdge
    }
}
