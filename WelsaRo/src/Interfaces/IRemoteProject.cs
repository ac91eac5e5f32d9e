namespace WelsaRo.Interfaces
{
    /// <summary>
    /// A project of the cloud service, with the id of its root folder.
    /// </summary>
    public interface IRemoteProject
    {
        string Id { get; }

        string Name { get; }

        string Location { get; }

        string RootId { get; }
    }
}
