// Stand-in for the CAD host's template toolkit ContentAttribute: the value type and unit of one report field.
using System;

namespace Tekla.Technology.Tkit
{
    public class ContentAttribute
    {
        public ContentAttribute(Type type, string unit) { Type = type; Unit = unit; }

        public Type Type { get; }

        /// <summary>Null when the field has no unit.</summary>
        public string Unit { get; }
    }
}
