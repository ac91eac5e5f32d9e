// Stand-in for the CAD host's catalog UserPropertyItem: one user-defined property definition of the catalog.
using System.Collections.Generic;

namespace Tekla.Structures.Catalogs
{
    public class UserPropertyItem
    {
        internal readonly List<CatalogObjectTypeEnum> ObjectTypes = new List<CatalogObjectTypeEnum>();
        internal readonly List<KeyValuePair<int, string>> Options = new List<KeyValuePair<int, string>>();
        internal string Label;

        public string Name { get; internal set; }

        public PropertyTypeEnum Type { get; internal set; }

        public UserPropertyFieldTypeEnum FieldType { get; internal set; }

        /// <summary>The label key shown in dialogs.</summary>
        public string GetLabel() => Label;

        public bool GetObjectTypes(ref List<CatalogObjectTypeEnum> objectTypes)
        {
            objectTypes = new List<CatalogObjectTypeEnum>(ObjectTypes);
            return true;
        }

        /// <summary>Gives the value list; leaves the argument as it was, and returns false, for a property with a free value.</summary>
        public bool GetOptions(ref List<KeyValuePair<int, string>> options)
        {
            if (Options.Count == 0)
            {
                return false;
            }

            options = new List<KeyValuePair<int, string>>(Options);
            return true;
        }
    }
}
