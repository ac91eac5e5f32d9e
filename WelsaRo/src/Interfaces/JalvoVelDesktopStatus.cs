namespace WelsaRo.Interfaces
{
    /// <summary>
    /// The state of the desktop viewer after a call.
    /// </summary>
    public enum JalvoVelDesktopStatus
    {
        Default,
        NotInstalled,
        NotOpen,
        ProjectNotOpen,
        Open,
        ProjectOpen,
        DataHandlingFailed
    }
}
