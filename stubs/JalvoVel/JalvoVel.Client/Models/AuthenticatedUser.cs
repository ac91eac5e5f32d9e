// Stands in for the cloud service client: the signed-in user's session.
namespace JalvoVel.Client.Models
{
    public class AuthenticatedUser
    {
        public string UserId { get; set; }

        public string AuthenticationToken { get; set; }
    }
}
