// Stand-in for the Fusion framework's AuthorizationResult.
namespace Fusion
{
    public enum AuthorizationResult
    {
        Success,
        Denied
    }
}
