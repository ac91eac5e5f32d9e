// Stand-in for the CAD host's Tekla.Structures.Model.Profile: the profile name of a part.
namespace Tekla.Structures.Model
{
    public class Profile
    {
        public string ProfileString { get; set; } = string.Empty;
    }
}
