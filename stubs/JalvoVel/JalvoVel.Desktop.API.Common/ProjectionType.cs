// Stand-in for the desktop viewer's API ProjectionType: how the viewer's camera projects the model.
namespace JalvoVel.Desktop.API.Common
{
    public enum ProjectionType
    {
        Orthographic,
        Perspective
    }
}
