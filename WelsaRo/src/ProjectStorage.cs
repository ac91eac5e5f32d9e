/*
 * Holds the project storage folder path; each real change fires StorageFolderPathChanging before
 * the field is written and StorageFolderPathChanged after it.
 */
using System;
using Fusion;
using JalvoVel.Desktop.Core.Interfaces;

namespace WelsaRo
{
    internal class ProjectStorage : IProjectStorage
    {
        string storageFolderPath;

        public string StorageFolderPath
        {
            get { return storageFolderPath; }
            set
            {
                // Assigning the current value, null to null included, returns early, so neither
                // event fires.
                if (storageFolderPath == value)
                {
                    return;
                }

                this.StorageFolderPathChanging.Raise(this);
                storageFolderPath = value;
                this.StorageFolderPathChanged.Raise(this);
            }
        }

        public event EventHandler StorageFolderPathChanged;

        public event EventHandler StorageFolderPathChanging;
    }
}
