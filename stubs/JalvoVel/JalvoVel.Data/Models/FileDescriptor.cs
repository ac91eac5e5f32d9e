// Stands in for the cloud service's data model: a model file version that a view shows.
namespace JalvoVel.Data.Models
{
    public class FileDescriptor
    {
        public string Identifier { get; set; }

        public string Version { get; set; }
    }
}
