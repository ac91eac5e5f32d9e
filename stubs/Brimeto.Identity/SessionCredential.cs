// Stand-in for the sign-in service's SessionCredential: a user name and password, and whether the sign-in is remembered.
namespace Brimeto.Identity
{
    public class SessionCredential
    {
        public SessionCredential(string userName, string password, bool save)
        {
            this.UserName = userName;
            this.Password = password;
            this.Save = save;
        }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool Save { get; set; }
    }
}
