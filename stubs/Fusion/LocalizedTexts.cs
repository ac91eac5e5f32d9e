// Stand-in for the Fusion framework's localization: reads the Locales ResourceDictionary XAML (as XML) of the host culture, falling back to the default one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Fusion
{
    internal sealed class LocalizedTexts
    {
        private const string DefaultCulture = "ENGLISH";
        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";
        private readonly Dictionary<string, IDictionary<string, string>> loaded = new Dictionary<string, IDictionary<string, string>>();

        public string Get(string key, string culture, IEnumerable<object> parts)
        {
            List<object> partList = parts.ToList();
            foreach (bool fallback in new[] { false, true })
            {
                foreach (object part in partList)
                {
                    LocalizedResourcesAttribute resources = Choose(part.GetType(), culture, fallback);
                    string text;
                    if (resources != null && this.Load(part.GetType().Assembly, resources.Path).TryGetValue(key, out text))
                    {
                        return text;
                    }
                }
            }

            return key;
        }

        /// <summary>All texts of a part: the default ones, overridden by those of the culture.</summary>
        public IDictionary<string, string> GetAll(object part, string culture)
        {
            Dictionary<string, string> texts = new Dictionary<string, string>();
            foreach (bool fallback in new[] { true, false })
            {
                LocalizedResourcesAttribute resources = Choose(part.GetType(), culture, fallback);
                if (resources != null)
                {
                    foreach (KeyValuePair<string, string> text in this.Load(part.GetType().Assembly, resources.Path))
                    {
                        texts[text.Key] = text.Value;
                    }
                }
            }

            return texts;
        }

        private static LocalizedResourcesAttribute Choose(Type type, string culture, bool fallback)
        {
            List<LocalizedResourcesAttribute> all = type.GetCustomAttributes(typeof(LocalizedResourcesAttribute), true).Cast<LocalizedResourcesAttribute>().ToList();
            if (!fallback)
            {
                return all.FirstOrDefault(a => a.Culture == culture);
            }

            return all.FirstOrDefault(a => a.Culture == DefaultCulture)
                ?? all.FirstOrDefault(a => string.IsNullOrEmpty(a.Culture))
                ?? all.LastOrDefault();
        }

        private IDictionary<string, string> Load(Assembly assembly, string path)
        {
            string id = assembly.FullName + "|" + path;
            lock (this.loaded)
            {
                IDictionary<string, string> texts;
                if (!this.loaded.TryGetValue(id, out texts))
                {
                    texts = Read(assembly, path);
                    this.loaded[id] = texts;
                }

                return texts;
            }
        }

        /// <summary>Reads the XAML from the assembly's embedded resource of that path, else from the file beside the assembly.</summary>
        private static IDictionary<string, string> Read(Assembly assembly, string path)
        {
            string suffix = "." + path.Replace('/', '.').Replace('\\', '.');
            string resourceName = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(suffix, StringComparison.OrdinalIgnoreCase));
            if (resourceName != null)
            {
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                {
                    return Parse(XDocument.Load(stream));
                }
            }

            string file = Path.Combine(Path.GetDirectoryName(assembly.Location) ?? string.Empty, path.Replace('\\', '/'));
            return File.Exists(file) ? Parse(XDocument.Load(file)) : new Dictionary<string, string>();
        }

        private static IDictionary<string, string> Parse(XDocument document)
        {
            Dictionary<string, string> texts = new Dictionary<string, string>();
            foreach (XElement element in document.Root.Elements())
            {
                XAttribute key = element.Attribute(Xaml + "Key");
                if (key != null && !element.HasElements)
                {
                    texts[key.Value] = element.Value;
                }
            }

            return texts;
        }
    }
}
