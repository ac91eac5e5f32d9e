// Stands in for the cloud service client: one region of the service configuration.
using System;

namespace JalvoVel.Client.Models
{
    public class ServiceRegion
    {
        public string Location { get; set; }

        public Uri ServiceApiUri { get; set; }
    }
}
