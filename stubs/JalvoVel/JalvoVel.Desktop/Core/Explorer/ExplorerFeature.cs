// Stands in for the cloud service's desktop explorer feature: a plain Fusion feature holding the application services.
using Fusion;
using JalvoVel.Desktop.Core.Interfaces;

namespace JalvoVel.Desktop.Core.Explorer
{
    public class ExplorerFeature : App.Feature
    {
        public ExplorerFeature(ApplicationServices applicationServices)
        {
            this.ApplicationServices = applicationServices;
        }

        public ApplicationServices ApplicationServices { get; private set; }
    }
}
