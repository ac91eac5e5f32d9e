// Stand-in for the Fusion framework's AuthenticationResponse.
namespace Fusion
{
    public sealed class AuthenticationResponse
    {
        public AuthenticationResponse(AuthenticationToken token)
        {
            this.Token = token;
        }

        public AuthenticationToken Token { get; private set; }
    }
}
