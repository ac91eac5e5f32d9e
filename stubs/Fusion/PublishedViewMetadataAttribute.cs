// Stand-in for the Fusion framework's PublishedViewMetadataAttribute: a named value attached to a published view.
using System;

namespace Fusion
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class PublishedViewMetadataAttribute : Attribute
    {
        public PublishedViewMetadataAttribute(string key, object value)
        {
            this.Key = key;
            this.Value = value;
        }

        public string Key { get; private set; }

        public object Value { get; private set; }
    }
}
