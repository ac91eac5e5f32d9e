// Stand-in for the desktop viewer's API ObjectSelectionMode: which objects a filtered query gives. The stand-in's
// objects have no hierarchy, so every mode gives the matching objects themselves.
namespace JalvoVel.Desktop.API.Common
{
    public enum ObjectSelectionMode
    {
        Object,
        Parent,
        Matching
    }
}
