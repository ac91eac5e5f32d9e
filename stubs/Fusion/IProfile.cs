// Stand-in for the Fusion framework's user profile: the signed-in user's attributes.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Fusion
{
    public interface IProfile
    {
        Task<IDictionary<string, string>> GetProfile(AuthenticationToken token, string principal);
    }
}
