// Stand-in for the CAD host's template toolkit ContentAttributes: the report fields of each object type, read
// from a plain list file. One field a line, fields separated by ';': OBJECT_TYPE;FIELD_NAME;double|int|string[;unit].
// Blank lines and lines starting with '#' are skipped.
using System;
using System.Collections.Generic;
using System.IO;

namespace Tekla.Technology.Tkit
{
    public class ContentAttributes
    {
        private readonly Dictionary<string, List<KeyValuePair<string, ContentAttribute>>> types =
            new Dictionary<string, List<KeyValuePair<string, ContentAttribute>>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>False when the file can't be read or holds a malformed line.</summary>
        public bool Load(string path)
        {
            types.Clear();
            string[] lines;
            try
            {
                lines = File.ReadAllLines(path);
            }
            catch (Exception)
            {
                return false;
            }

            foreach (var raw in lines)
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }

                var parts = line.Split(';');
                if (parts.Length < 3 || parts[0].Trim().Length == 0 || parts[1].Trim().Length == 0)
                {
                    types.Clear();
                    return false;
                }

                Type type;
                switch (parts[2].Trim().ToLowerInvariant())
                {
                    case "double": type = typeof(double); break;
                    case "int": type = typeof(int); break;
                    case "string": type = typeof(string); break;
                    default: types.Clear(); return false;
                }

                var unit = parts.Length > 3 && parts[3].Trim().Length > 0 ? parts[3].Trim() : null;
                if (!types.TryGetValue(parts[0].Trim(), out var fields))
                {
                    fields = new List<KeyValuePair<string, ContentAttribute>>();
                    types.Add(parts[0].Trim(), fields);
                }

                fields.Add(new KeyValuePair<string, ContentAttribute>(parts[1].Trim(), new ContentAttribute(type, unit)));
            }

            return true;
        }

        /// <summary>The fields of an object type in file order; null for a type the file doesn't list.</summary>
        public IEnumerator<KeyValuePair<string, ContentAttribute>> GetAttributes(string type)
        {
            return types.TryGetValue(type, out var fields) ? fields.GetEnumerator() : null;
        }
    }
}
