// Stands in for the cloud service's data model: a markup of a view.
namespace JalvoVel.Data.Models
{
    public class Markup
    {
        public Color Color { get; set; }

        public string Identifier { get; set; }
    }
}
