// Stand-in for the desktop viewer's API SelectionFilter: the objects selected in the viewer.
namespace JalvoVel.Desktop.API
{
    public class SelectionFilter : ModelObjectFilter
    {
        internal override bool Matches(ModelObject modelObject) => modelObject.IsSelected;
    }
}
