namespace WelsaRo.Interfaces
{
    /// <summary>
    /// A folder of a cloud project; the name can be replaced for display.
    /// </summary>
    public interface IRemoteFolder
    {
        string Id { get; }

        string Name { get; set; }

        string Path { get; }

        bool RootFolder { get; }
    }
}
