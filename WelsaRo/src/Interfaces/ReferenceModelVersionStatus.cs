namespace WelsaRo.Interfaces
{
    /// <summary>
    /// The sync state of one version of a remote reference model.
    /// </summary>
    public enum ReferenceModelVersionStatus
    {
        Unknown,
        InTeklaStructures,
        NotInTeklaStructures,
        ReadyForUpload,
        ReadyForDownload
    }
}
