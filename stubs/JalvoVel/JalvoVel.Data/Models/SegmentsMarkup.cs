// Stands in for the cloud service's data model: a polyline (pencil) drawn from a camera.
using System.Collections.Generic;

namespace JalvoVel.Data.Models
{
    public class SegmentsMarkup : Markup
    {
        public SegmentsMarkup()
        {
            this.Segments = new List<Segment3>();
        }

        public List<Segment3> Segments { get; set; }

        public Camera Camera { get; set; }
    }
}
