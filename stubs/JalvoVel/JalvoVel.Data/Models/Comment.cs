// Stands in for the cloud service's data model: a comment on a to-do.
namespace JalvoVel.Data.Models
{
    public class Comment : Entity
    {
        public string ToDoIdentifier { get; set; }

        public string Text { get; set; }
    }
}
