// Stand-in for the CAD host's Tekla.Structures.Catalogs.LibraryProfileItem: a fixed profile of the catalog.
namespace Tekla.Structures.Catalogs
{
    public class LibraryProfileItem : ProfileItem
    {
        public string ProfileName { get; internal set; }
    }
}
