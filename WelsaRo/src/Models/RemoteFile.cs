using System;
using WelsaRo.Interfaces;

namespace WelsaRo.Models
{
    public class RemoteFile : IRemoteFile
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }

        public string ModifiedBy { get; set; }

        public long Size { get; set; }

        public DateTime Created { get; set; }

        public DateTime Modified { get; set; }

        public bool CanExport { get; set; }
    }
}
