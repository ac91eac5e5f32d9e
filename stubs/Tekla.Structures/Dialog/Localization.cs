// Stand-in for the CAD host's dialog Localization: texts by key in the chosen language, from the host's
// in-memory message table; a key with no text in that language is returned as it is.
using System;
using System.Collections.Generic;

namespace Tekla.Structures.Dialog
{
    public class Localization
    {
        /// <summary>The host's message table: language name (e.g. "ENGLISH") to key to text.</summary>
        public static readonly Dictionary<string, Dictionary<string, string>> Texts =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public string Language { get; set; }

        public string GetText(string key)
        {
            if (key != null && Language != null && Texts.TryGetValue(Language, out var texts) && texts.TryGetValue(key, out var text))
            {
                return text;
            }

            return key;
        }
    }
}
