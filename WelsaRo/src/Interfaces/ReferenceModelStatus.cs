namespace WelsaRo.Interfaces
{
    /// <summary>
    /// The sync state of a remote reference model against the model.
    /// </summary>
    public enum ReferenceModelStatus
    {
        ReadyForDownload,
        ReadyForDownloadVersion,
        ReadyForUploadVersion,
        Latest
    }
}
