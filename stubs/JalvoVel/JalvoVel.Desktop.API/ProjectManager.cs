// Stand-in for the desktop viewer's API ProjectManager: the project open in the viewer.
using System;

namespace JalvoVel.Desktop.API
{
    public class ProjectManager
    {
        /// <summary>The open project, or null; throws when the viewer no longer runs.</summary>
        public Project GetActiveProject()
        {
            if (!DesktopViewer.IsRunning)
            {
                throw new InvalidOperationException("The connection could not be established.");
            }

            return DesktopViewer.ActiveProject;
        }
    }
}
