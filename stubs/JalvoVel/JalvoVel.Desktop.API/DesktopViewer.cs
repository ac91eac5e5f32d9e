// Stand-in for the running desktop viewer itself (the program that the API client talks to): whether it runs and
// the project it has open. These are the viewer's side: a caller starts it and opens a project with them.
namespace JalvoVel.Desktop.API
{
    public static class DesktopViewer
    {
        public static bool IsRunning { get; set; }

        /// <summary>The project open in the viewer; null when none is.</summary>
        public static Project ActiveProject { get; set; }
    }
}
