using WelsaRo.Interfaces;

namespace WelsaRo.Models
{
    /// <summary>
    /// Kept as JSON in the model folder while attached, so every property has a public setter.
    /// </summary>
    public class RemoteFolder : IRemoteFolder
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public bool RootFolder { get; set; }
    }
}
