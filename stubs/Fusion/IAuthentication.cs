// Stand-in for the Fusion framework's authentication: requests a sign-in token and keeps the current one.
using System.Threading.Tasks;

namespace Fusion
{
    public interface IAuthentication
    {
        AuthenticationToken Token { get; set; }

        Task<AuthenticationResponse> RequestToken();
    }
}
