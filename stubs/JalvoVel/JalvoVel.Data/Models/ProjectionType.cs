// Stands in for the cloud service's data model: the camera projection.
namespace JalvoVel.Data.Models
{
    public enum ProjectionType
    {
        Orthographic,
        Perspective
    }
}
