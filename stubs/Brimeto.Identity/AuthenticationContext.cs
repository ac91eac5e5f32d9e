// Stand-in for the sign-in service's AuthenticationContext: the client credential and the authority address.
using System;

namespace Brimeto.Identity
{
    public class AuthenticationContext
    {
        public AuthenticationContext(ClientCredential clientCredential)
        {
            this.ClientCredential = clientCredential;
        }

        public ClientCredential ClientCredential { get; private set; }

        public Uri AuthorityUri { get; set; }
    }
}
