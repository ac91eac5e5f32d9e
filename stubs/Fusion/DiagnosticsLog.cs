// Stand-in for the Fusion framework's diagnostics: keeps the entries (shown by the diagnostic window) and traces them.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Fusion
{
    public sealed class DiagnosticsLog : IDiagnostics
    {
        private readonly List<string> entries = new List<string>();

        public IList<string> Entries
        {
            get
            {
                lock (this.entries)
                {
                    return this.entries.ToArray();
                }
            }
        }

        public void Error(string message)
        {
            this.Add("Error", message);
            Trace.TraceError(message);
        }

        public void Information(string message)
        {
            this.Add("Information", message);
            Trace.TraceInformation(message);
        }

        private void Add(string level, string message)
        {
            lock (this.entries)
            {
                this.entries.Add(string.Format("{0:HH:mm:ss} {1}: {2}", DateTime.Now, level, message));
            }
        }
    }
}
