// Stands in for the cloud service's desktop core feature: a plain Fusion feature holding the application services.
using Fusion;
using JalvoVel.Desktop.Core.Interfaces;

namespace JalvoVel.Desktop.Core
{
    public class CoreFeature : App.Feature
    {
        public CoreFeature(ApplicationServices applicationServices)
        {
            this.ApplicationServices = applicationServices;
        }

        public ApplicationServices ApplicationServices { get; private set; }
    }
}
