// Stands in for the cloud service's data model: a saved view: camera, clip planes, markups, models and element states.
using System.Collections.Generic;

namespace JalvoVel.Data.Models
{
    public class View : Entity
    {
        public View()
        {
            this.IndicatorTypes = new List<string>();
        }

        public string Name { get; set; }

        public Camera Camera { get; set; }

        public IList<ClipPlane> ClippingPlanes { get; set; }

        public List<Markup> Markups { get; set; }

        public List<string> IndicatorTypes { get; set; }

        public List<FileDescriptor> Models { get; set; }

        public List<ModelElementState> ElementStates { get; set; }
    }
}
