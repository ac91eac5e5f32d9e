// Stand-in for the desktop viewer's API client: connects to the running viewer and reaches its projects.
namespace JalvoVel.Desktop.API
{
    public class JalvoVelDesktopClient
    {
        public ProjectManager ProjectManager { get; } = new ProjectManager();

        /// <summary>True when the viewer runs.</summary>
        public bool Connect() => DesktopViewer.IsRunning;
    }
}
