// Stands in for the cloud service's data model: how a segment markup ends.
namespace JalvoVel.Data.Models
{
    public enum SegmentEndType
    {
        None,
        Arrow
    }
}
