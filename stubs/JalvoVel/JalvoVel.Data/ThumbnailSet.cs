// Stands in for the cloud service's to-do data: the preview images of the stored records, one PNG a record.
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JalvoVel.Data.Models;
using JalvoVel.Data.Sync;

namespace JalvoVel.Data
{
    public class ThumbnailSet
    {
        internal const string Name = "thumbnails";

        private readonly string storagePath;

        internal ThumbnailSet(string storagePath)
        {
            this.storagePath = storagePath;
        }

        private string Folder
        {
            get { return Path.Combine(this.storagePath, Name); }
        }

        public byte[] Get(string identifier)
        {
            string path = Path.Combine(this.Folder, identifier + ".png");
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        public void Save(string identifier, byte[] image)
        {
            Directory.CreateDirectory(this.Folder);
            File.WriteAllBytes(Path.Combine(this.Folder, identifier + ".png"), image);
        }

        /// <summary>Takes the project's thumbnail of each local record of type T that differs from the local one.</summary>
        public async Task PullAsync<T>(SyncClient syncClient) where T : Entity
        {
            string records = Path.Combine(this.storagePath, EntitySet<T>.Name);
            if (!Directory.Exists(records))
            {
                return;
            }

            foreach (string record in Directory.GetFiles(records, "*.json"))
            {
                string name = Path.GetFileNameWithoutExtension(record) + ".png";
                byte[] remote = await syncClient.ReadAsync(Name, name).ConfigureAwait(false);
                string local = Path.Combine(this.Folder, name);
                if (remote != null && (!File.Exists(local) || !remote.SequenceEqual(File.ReadAllBytes(local))))
                {
                    Directory.CreateDirectory(this.Folder);
                    File.WriteAllBytes(local, remote);
                }
            }
        }
    }
}
