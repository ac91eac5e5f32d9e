// Stands in for the cloud service's desktop features: the host program's services that the features use.
namespace JalvoVel.Desktop.Core.Interfaces
{
    public class ApplicationServices
    {
        public ApplicationServices(IProjectStorage projectStorage)
        {
            this.ProjectStorage = projectStorage;
        }

        public IProjectStorage ProjectStorage { get; private set; }

        public IViewServices ViewServices { get; set; }
    }
}
