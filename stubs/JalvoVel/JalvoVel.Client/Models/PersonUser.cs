// Stands in for the cloud service client: the user who last changed an item.
namespace JalvoVel.Client.Models
{
    public class PersonUser
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
