// Stands in for the cloud service's data model: a file attached to a to-do.
namespace JalvoVel.Data.Models
{
    public class Attachment : Entity
    {
        public string ToDoIdentifier { get; set; }

        public string Name { get; set; }
    }
}
