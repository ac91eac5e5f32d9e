// Stand-in for the Fusion framework's AuthorizationResponse: the licence answer and, on success, its token.
namespace Fusion
{
    public sealed class AuthorizationResponse
    {
        public AuthorizationResponse(AuthorizationResult result, AuthorizationToken token)
        {
            this.Result = result;
            this.Token = token;
        }

        public AuthorizationResult Result { get; private set; }

        public AuthorizationToken Token { get; private set; }
    }
}
