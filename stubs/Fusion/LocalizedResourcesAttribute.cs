// Stand-in for the Fusion framework's LocalizedResourcesAttribute: the Locales XAML of one culture (host language name).
using System;

namespace Fusion
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class LocalizedResourcesAttribute : Attribute
    {
        public LocalizedResourcesAttribute(string path)
        {
            this.Path = path;
        }

        public string Path { get; private set; }

        public string Culture { get; set; }
    }
}
