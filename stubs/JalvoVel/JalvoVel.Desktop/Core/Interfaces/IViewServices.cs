// Stands in for the cloud service's desktop features: what the host program offers to build and restore to-do views.
using System;
using System.Threading.Tasks;
using JalvoVel.Data.Models;

namespace JalvoVel.Desktop.Core.Interfaces
{
    public interface IViewServices
    {
        /// <summary>A view of the host's current view and selection, or null when none can be made.</summary>
        Task<View> CreateViewAsync();

        /// <summary>The preview image of the view made last.</summary>
        byte[] GetViewPreview();

        Task<IDisposable> LoadViewToWorkspaceAsync(View view, ActionWithUnneededModels actionWithUnneededModels, double animationDuration = 1, bool useVersions = false);
    }
}
