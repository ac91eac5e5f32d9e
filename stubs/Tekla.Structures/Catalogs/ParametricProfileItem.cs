// Stand-in for the CAD host's Tekla.Structures.Catalogs.ParametricProfileItem: a profile family named by a prefix.
namespace Tekla.Structures.Catalogs
{
    public class ParametricProfileItem : ProfileItem
    {
        public string ProfilePrefix { get; internal set; }
    }
}
