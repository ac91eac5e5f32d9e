// Stand-in for the Fusion framework's application settings: named string values, settable before the app starts.
using System.Collections.Generic;

namespace Fusion
{
    public sealed class AppSettings
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public string this[string name]
        {
            get
            {
                lock (this.values)
                {
                    string value;
                    return this.values.TryGetValue(name, out value) ? value : null;
                }
            }

            set
            {
                lock (this.values)
                {
                    this.values[name] = value;
                }
            }
        }
    }
}
