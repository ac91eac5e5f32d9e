// Stands in for the cloud service's to-do sync: reads and writes the project's to-do records in its "sync" folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using JalvoVel.Client;
using JalvoVel.Client.Models;

namespace JalvoVel.Data.Sync
{
    public class SyncClient
    {
        private readonly ProjectClient projectClient;

        private SyncClient(IProjectClient projectClient)
        {
            this.projectClient = (ProjectClient)projectClient;
        }

        public static SyncClient Create(IProjectClient projectClient)
        {
            return new SyncClient(projectClient);
        }

        /// <summary>A sync client for the project of an existing storage.</summary>
        public static async Task<SyncClient> CreateAsync(JalvoVelClient client, IStorage storage)
        {
            var local = (Storage)storage;
            IProjectClient projectClient = await client.GetProjectClientAsync(
                new Project { Identifier = local.ProjectIdentifier, Location = local.Location }).ConfigureAwait(false);
            return new SyncClient(projectClient);
        }

        /// <summary>Creates the local storage of the project for the signed-in user in the folder.</summary>
        public async Task<IStorage> CreateStorageAsync(string path)
        {
            Project project = await this.projectClient.GetAsync().ConfigureAwait(false);
            return Storage.Create(path, this.projectClient.UserId, project.Identifier, project.Location);
        }

        internal Task<List<string>> ListAsync(string set)
        {
            return this.projectClient.SendAsync(HttpMethod.Get, "sync/" + set, project =>
            {
                string folder = Path.Combine(this.projectClient.SyncFolder, set);
                return Directory.Exists(folder) ? Directory.GetFiles(folder).Select(Path.GetFileName).ToList() : new List<string>();
            });
        }

        /// <summary>The content of a record in the project, or null when there is none.</summary>
        internal Task<byte[]> ReadAsync(string set, string name)
        {
            return this.projectClient.SendAsync(HttpMethod.Get, "sync/" + set + "/" + name, project =>
            {
                string path = Path.Combine(this.projectClient.SyncFolder, set, name);
                return File.Exists(path) ? File.ReadAllBytes(path) : null;
            });
        }

        internal Task WriteAsync(string set, string name, byte[] content)
        {
            return this.projectClient.SendAsync(HttpMethod.Put, "sync/" + set + "/" + name, project =>
            {
                string folder = Path.Combine(this.projectClient.SyncFolder, set);
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(Path.Combine(folder, name), content);
                return true;
            });
        }
    }
}
