// Stands in for the cloud service's desktop features: where the current project's local to-do storage is.
using System;

namespace JalvoVel.Desktop.Core.Interfaces
{
    public interface IProjectStorage
    {
        /// <summary>The folder of the project's local storage, or null when no project is open.</summary>
        string StorageFolderPath { get; }

        event EventHandler StorageFolderPathChanged;

        event EventHandler StorageFolderPathChanging;
    }
}
