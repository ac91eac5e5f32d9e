// Stand-in for the Fusion framework's authorisation: requests a licence token for a signed-in user.
using System;
using System.Threading.Tasks;

namespace Fusion
{
    public interface IAuthorization
    {
        Task<AuthorizationResponse> RequestToken(AuthenticationToken token, TimeSpan validity, string licenseName);
    }
}
