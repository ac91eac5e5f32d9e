// Stands in for the cloud service's data model: a dimension between two positions.
namespace JalvoVel.Data.Models
{
    public class DimensionMarkup : Markup
    {
        public Vector3 Position { get; set; }

        public Vector3 Position2 { get; set; }
    }
}
