// Stands in for the cloud service client: a folder, a file or one version of a file.
using System;

namespace JalvoVel.Client.Models
{
    public class FolderItem
    {
        /// <summary>"FILE" or "FOLDER".</summary>
        public string Type { get; set; }

        public string Name { get; set; }

        public string Identifier { get; set; }

        public string VersionIdentifier { get; set; }

        public DateTimeOffset? CreatedOn { get; set; }

        public DateTimeOffset? ModifiedOn { get; set; }

        public PersonUser ModifiedBy { get; set; }

        public long Size { get; set; }
    }
}
