namespace WelsaRo.Interfaces
{
    /// <summary>
    /// A file version with its local copy in the model folder; Hash names the reference model
    /// revision that the local copy is.
    /// </summary>
    public interface ILocalFileVersion
    {
        IRemoteFile File { get; }

        string MetadataPath { get; set; }

        string ContentPath { get; set; }

        bool CopyExists { get; set; }

        bool IsNewVersion { get; set; }

        string Hash { get; }
    }
}
