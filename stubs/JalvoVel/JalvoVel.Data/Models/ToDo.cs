// Stands in for the cloud service's data model: a to-do, with the view it shows.
namespace JalvoVel.Data.Models
{
    public class ToDo : Entity
    {
        public string Title { get; set; }

        public string ViewIdentifier { get; set; }
    }
}
