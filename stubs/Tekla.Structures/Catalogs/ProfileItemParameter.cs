// Stand-in for the CAD host's Tekla.Structures.Catalogs.ProfileItemParameter: one dimension of a profile.
namespace Tekla.Structures.Catalogs
{
    public class ProfileItemParameter
    {
        public string Symbol { get; internal set; }

        public double Value { get; internal set; }
    }
}
