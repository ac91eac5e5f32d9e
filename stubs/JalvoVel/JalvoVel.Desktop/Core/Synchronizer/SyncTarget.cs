// Stands in for the cloud service's desktop features: which side a sync touched.
namespace JalvoVel.Desktop.Core.Synchronizer
{
    public enum SyncTarget
    {
        Both
    }
}
