using System.Collections.Generic;

namespace WelsaRo.Models
{
    /// <summary>
    /// A view of the connector: camera, clip planes and markups. The lists start empty.
    /// </summary>
    public class View
    {
        public View()
        {
            ClipPlanes = new List<ClipPlane>();
            Markups = new List<MarkupBase>();
        }

        public Camera Camera { get; set; }

        public List<ClipPlane> ClipPlanes { get; set; }

        public List<MarkupBase> Markups { get; set; }

        public string Name { get; set; }

        public string Identifier { get; set; }
    }
}
