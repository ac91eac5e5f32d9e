using WelsaRo.Interfaces;

namespace WelsaRo.Models
{
    public class RemoteProject : IRemoteProject
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Location { get; set; }

        public string RootId { get; set; }
    }
}
