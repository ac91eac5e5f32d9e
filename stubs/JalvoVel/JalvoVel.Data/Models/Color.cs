// Stands in for the cloud service's data model: a markup colour, 0 to 255 a channel.
namespace JalvoVel.Data.Models
{
    public class Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }
    }
}
