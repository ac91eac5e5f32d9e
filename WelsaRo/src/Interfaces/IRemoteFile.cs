using System;

namespace WelsaRo.Interfaces
{
    /// <summary>
    /// One version of a file in a cloud folder.
    /// </summary>
    public interface IRemoteFile
    {
        string Id { get; }

        string Name { get; }

        string Version { get; }

        string ModifiedBy { get; }

        long Size { get; }

        DateTime Created { get; }

        DateTime Modified { get; }

        bool CanExport { get; set; }
    }
}
