// Stands in for the cloud service's to-do data: one kind of record in the local storage, synced with the project by last change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JalvoVel.Data.Models;
using JalvoVel.Data.Sync;
using Newtonsoft.Json;

namespace JalvoVel.Data
{
    public class EntitySet<T> where T : Entity
    {
        /// <summary>The folder name of the set, locally and in the project: "todos", "views", ...</summary>
        internal static readonly string Name = typeof(T).Name.ToLowerInvariant() + "s";

        /// <summary>Markups and element states keep their own types.</summary>
        internal static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        private readonly string storagePath;

        internal EntitySet(string storagePath)
        {
            this.storagePath = storagePath;
        }

        private string Folder
        {
            get { return Path.Combine(this.storagePath, Name); }
        }

        public IEnumerable<T> GetAll()
        {
            if (!Directory.Exists(this.Folder))
            {
                return Enumerable.Empty<T>();
            }

            return Directory.GetFiles(this.Folder, "*.json")
                            .Select(path => JsonConvert.DeserializeObject<T>(File.ReadAllText(path), JsonSettings))
                            .ToList();
        }

        public T Get(string identifier)
        {
            string path = Path.Combine(this.Folder, identifier + ".json");
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path), JsonSettings) : null;
        }

        /// <summary>Stores the record as changed now; a record without an identifier gets a new one.</summary>
        public void Save(T entity)
        {
            if (string.IsNullOrEmpty(entity.Identifier))
            {
                entity.Identifier = Guid.NewGuid().ToString("N");
            }

            entity.ModifiedOn = DateTimeOffset.UtcNow;
            Directory.CreateDirectory(this.Folder);
            File.WriteAllText(Path.Combine(this.Folder, entity.Identifier + ".json"), JsonConvert.SerializeObject(entity, JsonSettings));
        }

        /// <summary>Takes each project record that is missing here or newer than the local one.</summary>
        public async Task PullAsync(SyncClient syncClient)
        {
            foreach (string name in await syncClient.ListAsync(Name).ConfigureAwait(false))
            {
                byte[] remote = await syncClient.ReadAsync(Name, name).ConfigureAwait(false);
                string local = Path.Combine(this.Folder, name);
                if (!File.Exists(local) || ModifiedOn(remote) > ModifiedOn(File.ReadAllBytes(local)))
                {
                    Directory.CreateDirectory(this.Folder);
                    File.WriteAllBytes(local, remote);
                }
            }
        }

        /// <summary>Sends each local record that is missing in the project or newer than its copy there, with its thumbnail.</summary>
        public async Task PushAsync(SyncClient syncClient)
        {
            if (!Directory.Exists(this.Folder))
            {
                return;
            }

            foreach (string path in Directory.GetFiles(this.Folder, "*.json"))
            {
                string name = Path.GetFileName(path);
                byte[] local = File.ReadAllBytes(path);
                byte[] remote = await syncClient.ReadAsync(Name, name).ConfigureAwait(false);
                if (remote == null || ModifiedOn(local) > ModifiedOn(remote))
                {
                    await syncClient.WriteAsync(Name, name, local).ConfigureAwait(false);
                    string thumbnail = Path.Combine(this.storagePath, ThumbnailSet.Name, Path.GetFileNameWithoutExtension(name) + ".png");
                    if (File.Exists(thumbnail))
                    {
                        await syncClient.WriteAsync(ThumbnailSet.Name, Path.GetFileName(thumbnail), File.ReadAllBytes(thumbnail)).ConfigureAwait(false);
                    }
                }
            }
        }

        private static DateTimeOffset ModifiedOn(byte[] record)
        {
            return JsonConvert.DeserializeObject<Entity>(System.Text.Encoding.UTF8.GetString(record)).ModifiedOn;
        }
    }
}
