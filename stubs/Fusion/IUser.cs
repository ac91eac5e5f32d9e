// Stand-in for the Fusion framework's user provider: sign-in, profile and licence authorisation; the host hands itself to it.
namespace Fusion
{
    public interface IUser
    {
        IHost Host { get; set; }

        IAuthentication Authentication { get; }

        IProfile Profile { get; }

        IAuthorization Authorization { get; }
    }
}
