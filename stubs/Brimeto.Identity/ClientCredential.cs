// Stand-in for the sign-in service's ClientCredential: an application's client id, secret and name.
using System;

namespace Brimeto.Identity
{
    public class ClientCredential
    {
        public ClientCredential(string clientId, string clientSecret, string applicationName)
        {
            this.ClientId = clientId;
            this.ClientSecret = clientSecret;
            this.ApplicationName = applicationName;
        }

        public string ClientId { get; private set; }

        public string ClientSecret { get; private set; }

        public string ApplicationName { get; private set; }

        public Uri RedirectUri { get; set; }
    }
}
