// Stands in for the cloud service's desktop features: what restoring a view does with models the view does not show.
namespace JalvoVel.Desktop.Core.Interfaces
{
    public enum ActionWithUnneededModels
    {
        Keep,
        Hide
    }
}
