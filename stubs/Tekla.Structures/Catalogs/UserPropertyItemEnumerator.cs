// Stand-in for the CAD host's catalog UserPropertyItemEnumerator: walks a snapshot of the catalog's user properties.
using System.Collections;
using System.Collections.Generic;

namespace Tekla.Structures.Catalogs
{
    public class UserPropertyItemEnumerator : IEnumerator
    {
        private readonly List<UserPropertyItem> items;
        private int index = -1;

        public UserPropertyItemEnumerator(IEnumerable<UserPropertyItem> items)
        {
            this.items = new List<UserPropertyItem>(items);
        }

        public UserPropertyItem Current => index >= 0 && index < items.Count ? items[index] : null;

        object IEnumerator.Current => Current;

        public bool MoveNext() => ++index < items.Count;

        public void Reset() => index = -1;
    }
}
