// Stands in for the cloud service client: a project as the service lists it.
namespace JalvoVel.Client.Models
{
    public class Project
    {
        public string Identifier { get; set; }

        public string Location { get; set; }

        public string Name { get; set; }

        public string RootFolderIdentifier { get; set; }
    }
}
