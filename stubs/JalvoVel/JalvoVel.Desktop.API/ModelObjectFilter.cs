// Stand-in for the desktop viewer's API object filters: which model objects a query gives.
namespace JalvoVel.Desktop.API
{
    public abstract class ModelObjectFilter
    {
        internal abstract bool Matches(ModelObject modelObject);
    }
}
