// Stand-in for the CAD host's UI ModelViewEnumerator: walks a snapshot of the host's views.
using System.Collections;
using System.Collections.Generic;

namespace Tekla.Structures.Model.UI
{
    public class ModelViewEnumerator : IEnumerator
    {
        private readonly List<View> views;
        private int index = -1;

        public ModelViewEnumerator(IEnumerable<View> views)
        {
            this.views = new List<View>(views);
        }

        public int Count => views.Count;

        public View Current => index >= 0 && index < views.Count ? views[index] : null;

        object IEnumerator.Current => Current;

        public bool MoveNext() => ++index < views.Count;

        public void Reset() => index = -1;
    }
}
