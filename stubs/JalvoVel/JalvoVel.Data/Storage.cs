// Stands in for the cloud service's to-do data: the local to-do storage, a folder with a ".storage" file and one JSON file per record.
using System.IO;
using JalvoVel.Data.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalvoVel.Data
{
    public class Storage : IStorage
    {
        private const string StorageFileName = ".storage";

        /// <summary>Opens the storage in the folder; throws when its ".storage" file is missing or unreadable.</summary>
        public Storage(string path)
        {
            JObject info = JObject.Parse(File.ReadAllText(Path.Combine(path, StorageFileName)));
            this.CurrentUserIdentifier = (string)info["CurrentUserIdentifier"];
            this.ProjectIdentifier = (string)info["ProjectIdentifier"];
            this.Location = (string)info["Location"];
            this.Todos = new EntitySet<ToDo>(path);
            this.Comments = new EntitySet<Comment>(path);
            this.Views = new EntitySet<View>(path);
            this.Files = new EntitySet<Attachment>(path);
            this.Thumbnails = new ThumbnailSet(path);
        }

        public string CurrentUserIdentifier { get; private set; }

        public string ProjectIdentifier { get; private set; }

        public string Location { get; private set; }

        public EntitySet<ToDo> Todos { get; private set; }

        public EntitySet<Comment> Comments { get; private set; }

        public EntitySet<View> Views { get; private set; }

        public EntitySet<Attachment> Files { get; private set; }

        public ThumbnailSet Thumbnails { get; private set; }

        public static bool Exists(string path)
        {
            return File.Exists(Path.Combine(path, StorageFileName));
        }

        /// <summary>Nothing is held open between calls, so there is nothing to release.</summary>
        public void Dispose()
        {
        }

        internal static Storage Create(string path, string userId, string projectId, string location)
        {
            Directory.CreateDirectory(path);
            string info = JsonConvert.SerializeObject(new { CurrentUserIdentifier = userId, ProjectIdentifier = projectId, Location = location });
            File.WriteAllText(Path.Combine(path, StorageFileName), info);
            return new Storage(path);
        }
    }
}
