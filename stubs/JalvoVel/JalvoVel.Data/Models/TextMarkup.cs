// Stands in for the cloud service's data model: a text with a leader to a position.
namespace JalvoVel.Data.Models
{
    public class TextMarkup : Markup
    {
        public string Text { get; set; }

        public Vector3 TextPosition { get; set; }

        public Vector3 Position { get; set; }

        public double Width { get; set; }

        public double ScreenSpaceDistance { get; set; }
    }
}
