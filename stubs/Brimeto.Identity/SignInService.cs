// Stand-in for the sign-in (identity) service: a plain local stand-in with no network. It gives a session token
// for the credentials given and the profile (DisplayName, IdToken) of that session. Its licence authorisation
// always refuses.
using System;
using System.Collections.Generic;

namespace Brimeto.Identity
{
    public class SignInService
    {
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();

        public string CreateAccountPage => "https://identity.example/account/create";

        public string ForgotPasswordPage => "https://identity.example/account/forgot-password";

        /// <summary>Signs in with the credentials and returns the session token.</summary>
        public string SignIn(SessionCredential credential)
        {
            if (credential == null || string.IsNullOrEmpty(credential.UserName) || string.IsNullOrEmpty(credential.Password))
            {
                throw new ArgumentException("Sign-in needs credentials with a user name and a password.");
            }

            string token = "session." + Guid.NewGuid().ToString("N");
            lock (this.sessions)
            {
                this.sessions[token] = credential.UserName;
            }

            return token;
        }

        /// <summary>The profile of the session's user: DisplayName and IdToken ("id." and the lower-case user name).</summary>
        public IDictionary<string, string> GetProfile(string token)
        {
            string userName = this.GetUserName(token);
            return new Dictionary<string, string>
            {
                { "DisplayName", userName },
                { "IdToken", "id." + userName.ToLowerInvariant() }
            };
        }

        public void SignOut(string token)
        {
            lock (this.sessions)
            {
                this.sessions.Remove(token ?? string.Empty);
            }
        }

        /// <summary>Licence authorisation: always refused.</summary>
        public bool AuthorizeLicence(string token, string licenceName)
        {
            this.GetUserName(token);
            return false;
        }

        private string GetUserName(string token)
        {
            lock (this.sessions)
            {
                string userName;
                if (token == null || !this.sessions.TryGetValue(token, out userName))
                {
                    throw new InvalidOperationException("The session is not signed in; sign in again with your credentials.");
                }

                return userName;
            }
        }
    }
}
