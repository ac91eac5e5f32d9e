// Stand-in for the Fusion framework's PublishedViewAttribute: marks the factory of a named view model.
using System;

namespace Fusion
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class PublishedViewAttribute : Attribute
    {
        public PublishedViewAttribute(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }
    }
}
