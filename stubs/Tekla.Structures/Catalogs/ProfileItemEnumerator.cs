// Stand-in for the CAD host's Tekla.Structures.Catalogs.ProfileItemEnumerator: walks catalog profiles.
using System.Collections.Generic;

namespace Tekla.Structures.Catalogs
{
    public class ProfileItemEnumerator
    {
        private readonly List<ProfileItem> items;
        private int index = -1;

        internal ProfileItemEnumerator(List<ProfileItem> items) { this.items = items; }

        public ProfileItem Current => index >= 0 && index < items.Count ? items[index] : null;

        public bool MoveNext() => ++index < items.Count;
    }
}
