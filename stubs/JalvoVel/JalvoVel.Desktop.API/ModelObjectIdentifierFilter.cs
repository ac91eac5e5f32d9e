// Stand-in for the desktop viewer's API ModelObjectIdentifierFilter: the objects with (or, excluding, without) the
// given identifiers.
using System.Collections.Generic;

namespace JalvoVel.Desktop.API
{
    public class ModelObjectIdentifierFilter : ModelObjectFilter
    {
        private readonly HashSet<string> identifiers;
        private readonly bool exclude;

        public ModelObjectIdentifierFilter(List<string> identifiers, bool exclude)
        {
            this.identifiers = new HashSet<string>(identifiers ?? new List<string>());
            this.exclude = exclude;
        }

        internal override bool Matches(ModelObject modelObject) => identifiers.Contains(modelObject.Identifier) != exclude;
    }
}
