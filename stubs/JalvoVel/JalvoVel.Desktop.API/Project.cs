// Stand-in for a project open in the desktop viewer: its viewport and its model objects.
namespace JalvoVel.Desktop.API
{
    public class Project
    {
        public ViewportManager ViewportManager { get; } = new ViewportManager();

        public ModelObjectManager ModelObjectManager { get; } = new ModelObjectManager();
    }
}
