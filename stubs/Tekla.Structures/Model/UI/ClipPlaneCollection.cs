// Stand-in for the CAD host's UI ClipPlaneCollection: a snapshot of a view's clip planes.
using System.Collections;
using System.Collections.Generic;

namespace Tekla.Structures.Model.UI
{
    public class ClipPlaneCollection : IEnumerable
    {
        private readonly List<ClipPlane> planes;

        public ClipPlaneCollection(IEnumerable<ClipPlane> planes)
        {
            this.planes = new List<ClipPlane>(planes);
        }

        public int Count => planes.Count;

        public IEnumerator GetEnumerator() => planes.GetEnumerator();
    }
}
