using WelsaRo.Interfaces;

namespace WelsaRo.Models
{
    public class LocalFileVersion : ILocalFileVersion
    {
        public LocalFileVersion(IRemoteFile file)
        {
            File = file;
        }

        public IRemoteFile File { get; private set; }

        public string MetadataPath { get; set; }

        public string ContentPath { get; set; }

        public bool CopyExists { get; set; }

        public bool IsNewVersion { get; set; }

        /// <summary>
        /// The local copy is a reference model revision file named by its hash, so the hash is the
        /// content file name without its extension; null without a content path.
        /// </summary>
        public string Hash
        {
            get { return ContentPath != null ? System.IO.Path.GetFileNameWithoutExtension(ContentPath) : null; }
        }
    }
}
