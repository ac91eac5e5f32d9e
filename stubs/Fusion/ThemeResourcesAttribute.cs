// Stand-in for the Fusion framework's ThemeResourcesAttribute: a XAML resource dictionary a feature brings.
using System;

namespace Fusion
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ThemeResourcesAttribute : Attribute
    {
        public ThemeResourcesAttribute(string path)
        {
            this.Path = path;
        }

        public string Path { get; private set; }
    }
}
