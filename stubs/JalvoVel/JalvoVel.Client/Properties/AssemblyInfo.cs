// Stands in for the cloud service client: the to-do sync (JalvoVel.Data) works through the project client's requests.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("JalvoVel.Data")]
