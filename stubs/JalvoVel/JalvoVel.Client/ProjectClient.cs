// Stands in for the cloud service client: one project's calls, done on the project's folder (layout in JalvoVelClient.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Handlers;
using System.Threading;
using System.Threading.Tasks;
using JalvoVel.Client.Models;

namespace JalvoVel.Client
{
    internal class ProjectClient : IProjectClient, IFilesClient
    {
        private const string FileType = "FILE";
        private const string FolderType = "FOLDER";
        private const int ChunkSize = 64 * 1024;

        private readonly JalvoVelClient client;
        private readonly string folder;
        private readonly string id;
        private readonly string location;

        internal ProjectClient(JalvoVelClient client, string folder, string id, string location)
        {
            this.client = client;
            this.folder = folder;
            this.id = id;
            this.location = location;
        }

        public IFilesClient Files
        {
            get { return this; }
        }

        internal string UserId
        {
            get { return this.client.CurrentUser == null ? null : this.client.CurrentUser.UserId; }
        }

        private string ItemsFolder
        {
            get { return Path.Combine(this.folder, "items"); }
        }

        public Task<Project> GetAsync()
        {
            return this.SendAsync(HttpMethod.Get, string.Empty, project => ToProject(this.id, this.location, project));
        }

        public Task<IEnumerable<FolderItem>> GetFolderItemsAsync(string folderId)
        {
            return this.SendAsync(HttpMethod.Get, "folders/" + folderId + "/items", project =>
            {
                this.RequireFolder(project, folderId);
                return this.ReadItems()
                           .Where(item => item.Value.ParentIdentifier == folderId)
                           .OrderBy(item => item.Value.Name, StringComparer.Ordinal)
                           .Select(item => this.ToFolderItem(item.Key, item.Value))
                           .ToList()
                           .AsEnumerable();
            });
        }

        public Task<IEnumerable<FolderItem>> GetFileVersionsAsync(string fileId)
        {
            return this.SendAsync(HttpMethod.Get, "files/" + fileId + "/versions", project =>
            {
                ItemRecord file = this.RequireItem(fileId, FileType);
                return this.ReadVersions(fileId).Select(version => new FolderItem
                {
                    Type = FileType,
                    Name = file.Name,
                    Identifier = fileId,
                    VersionIdentifier = version.Id,
                    CreatedOn = version.CreatedOn,
                    ModifiedOn = version.CreatedOn,
                    ModifiedBy = this.client.GetPerson(version.ModifiedBy),
                    Size = version.Size
                }).ToList().AsEnumerable();
            });
        }

        public Task<FolderItem> CreateFolderAsync(string parentFolderId, string name)
        {
            return this.SendAsync(HttpMethod.Post, "folders/" + parentFolderId + "/folders", project =>
            {
                this.RequireFolder(project, parentFolderId);
                string folderId = NewId();
                var record = new ItemRecord
                {
                    Type = FolderType,
                    Name = name,
                    ParentIdentifier = parentFolderId,
                    CreatedOn = DateTimeOffset.Now,
                    CreatedBy = this.UserId
                };
                JsonFile.Write(this.ItemPath(folderId), record);
                return this.ToFolderItem(folderId, record);
            });
        }

        public Task DeleteFolderAsync(string folderId)
        {
            return this.SendAsync(HttpMethod.Delete, "folders/" + folderId, project =>
            {
                this.RequireItem(folderId, FolderType);
                this.DeleteItem(folderId);
                return true;
            });
        }

        public Task DeleteFileAsync(string id)
        {
            return this.SendAsync(HttpMethod.Delete, "files/" + id, project =>
            {
                ItemRecord item = JsonFile.Read<ItemRecord>(this.ItemPath(id));
                if (item != null && item.Type == FileType)
                {
                    this.DeleteItem(id);
                    return true;
                }

                foreach (string fileFolder in Directory.Exists(this.ItemsFolder) ? Directory.GetDirectories(this.ItemsFolder) : new string[0])
                {
                    // A version id names its file: the whole file goes, with all its versions.
                    if (File.Exists(Path.Combine(fileFolder, id)))
                    {
                        this.DeleteItem(Path.GetFileName(fileFolder));
                        return true;
                    }
                }

                throw new InvalidServiceOperationException(404, "FILE_NOT_FOUND", "There is no file or version " + id + ".");
            });
        }

        public Task<FolderItem> UploadFromFileAsync(string folderId, string path, string name, Action<HttpProgressEventArgs> progress, CancellationToken cancellationToken)
        {
            return this.SendAsync(HttpMethod.Post, "folders/" + folderId + "/files", project =>
            {
                this.RequireFolder(project, folderId);
                KeyValuePair<string, ItemRecord> existing = this.ReadItems().FirstOrDefault(
                    item => item.Value.Type == FileType && item.Value.ParentIdentifier == folderId && item.Value.Name == name);
                string fileId = existing.Key ?? NewId();
                ItemRecord file = existing.Value ?? new ItemRecord
                {
                    Type = FileType,
                    Name = name,
                    ParentIdentifier = folderId,
                    CreatedOn = DateTimeOffset.Now,
                    CreatedBy = this.UserId
                };

                // Each version is later than the one before, even within one clock tick.
                DateTimeOffset createdOn = DateTimeOffset.Now;
                VersionInfo latest = this.ReadVersions(fileId).FirstOrDefault();
                if (latest != null && createdOn <= latest.CreatedOn)
                {
                    createdOn = latest.CreatedOn.AddTicks(1);
                }

                string versionId = NewId();
                string content = Path.Combine(this.ItemsFolder, fileId, versionId);
                Directory.CreateDirectory(Path.GetDirectoryName(content));
                try
                {
                    using (Stream source = File.OpenRead(path))
                    using (Stream target = File.Create(content + ".part"))
                    {
                        Copy(source, target, source.Length, progress, cancellationToken);
                    }

                    File.Move(content + ".part", content);
                }
                finally
                {
                    File.Delete(content + ".part");
                }

                JsonFile.Write(content + ".json", new VersionRecord { CreatedOn = createdOn, ModifiedBy = this.UserId });
                JsonFile.Write(this.ItemPath(fileId), file);
                return this.ToFolderItem(fileId, file);
            }, cancellationToken);
        }

        public Task<Stream> DownloadAsync(string fileId, string versionId, long? startPosition, Action<HttpProgressEventArgs> progress, CancellationToken cancellationToken)
        {
            return this.SendAsync<Stream>(HttpMethod.Get, "files/" + fileId + "/versions/" + versionId + "/content", project =>
            {
                string content = this.RequireVersion(fileId, versionId);
                var result = new MemoryStream();
                using (Stream source = File.OpenRead(content))
                {
                    source.Position = startPosition ?? 0;
                    Copy(source, result, source.Length - source.Position, progress, cancellationToken);
                }

                result.Position = 0;
                return result;
            }, cancellationToken);
        }

        public Task<Alignment> GetAlignmentAsync(string fileId, string versionId)
        {
            return this.SendAsync(HttpMethod.Get, "files/" + fileId + "/versions/" + versionId + "/alignment", project =>
            {
                string content = this.RequireVersion(fileId, versionId);
                VersionRecord version = JsonFile.Read<VersionRecord>(content + ".json");
                if (version == null || version.Alignment == null)
                {
                    throw new InvalidServiceOperationException(404, "ALIGNMENT_NOT_FOUND", "The version has no alignment.");
                }

                return version.Alignment;
            });
        }

        public Task<Alignment> SetAlignmentAsync(string fileId, Alignment alignment, string versionId)
        {
            return this.SendAsync(HttpMethod.Put, "files/" + fileId + "/versions/" + versionId + "/alignment", project =>
            {
                string content = this.RequireVersion(fileId, versionId);
                VersionRecord version = JsonFile.Read<VersionRecord>(content + ".json")
                                        ?? new VersionRecord { CreatedOn = File.GetLastWriteTimeUtc(content) };
                version.Alignment = alignment;
                JsonFile.Write(content + ".json", version);
                return alignment;
            });
        }

        internal static Project ToProject(string id, string location, ProjectRecord record)
        {
            return new Project
            {
                Identifier = id,
                Location = location,
                Name = record.Name,
                RootFolderIdentifier = record.RootFolderIdentifier ?? id
            };
        }

        /// <summary>
        /// Runs the operation through the client's request pipeline once the project exists (else
        /// 404) and the user has access to it (else 403); the operation gets the project folder.
        /// </summary>
        internal Task<T> SendAsync<T>(HttpMethod method, string resource, Func<ProjectRecord, T> operation, CancellationToken cancellationToken = default(CancellationToken))
        {
            return this.client.SendAsync(method, "projects/" + this.id + "/" + resource, () => operation(this.LoadProject()), cancellationToken);
        }

        internal string SyncFolder
        {
            get { return Path.Combine(this.folder, "sync"); }
        }

        private static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }

        private static void Copy(Stream source, Stream target, long total, Action<HttpProgressEventArgs> progress, CancellationToken cancellationToken)
        {
            var buffer = new byte[ChunkSize];
            long transferred = 0;
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                cancellationToken.ThrowIfCancellationRequested();
                target.Write(buffer, 0, read);
                transferred += read;
                if (progress != null)
                {
                    progress(new HttpProgressEventArgs((int)(transferred * 100 / Math.Max(total, 1)), null, transferred, total));
                }
            }
        }

        private ProjectRecord LoadProject()
        {
            ProjectRecord project = JsonFile.Read<ProjectRecord>(Path.Combine(this.folder, "project.json"));
            if (project == null)
            {
                throw new InvalidServiceOperationException(404, "PROJECT_NOT_FOUND", "There is no project " + this.id + ".");
            }

            if (!this.client.HasAccess(project))
            {
                throw new InvalidServiceOperationException(403, "PROJECT_ACCESS_DENIED", "The user has no access to project " + this.id + ".");
            }

            return project;
        }

        private string ItemPath(string itemId)
        {
            return Path.Combine(this.ItemsFolder, itemId + ".json");
        }

        private IEnumerable<KeyValuePair<string, ItemRecord>> ReadItems()
        {
            if (!Directory.Exists(this.ItemsFolder))
            {
                return Enumerable.Empty<KeyValuePair<string, ItemRecord>>();
            }

            return Directory.GetFiles(this.ItemsFolder, "*.json")
                            .Select(path => new KeyValuePair<string, ItemRecord>(Path.GetFileNameWithoutExtension(path), JsonFile.Read<ItemRecord>(path)))
                            .ToList();
        }

        private void RequireFolder(ProjectRecord project, string folderId)
        {
            if (folderId != (project.RootFolderIdentifier ?? this.id))
            {
                this.RequireItem(folderId, FolderType);
            }
        }

        private ItemRecord RequireItem(string itemId, string type)
        {
            ItemRecord item = JsonFile.Read<ItemRecord>(this.ItemPath(itemId));
            if (item == null || item.Type != type)
            {
                throw new InvalidServiceOperationException(404, type + "_NOT_FOUND", "There is no " + type.ToLowerInvariant() + " " + itemId + ".");
            }

            return item;
        }

        private string RequireVersion(string fileId, string versionId)
        {
            this.RequireItem(fileId, FileType);
            string content = Path.Combine(this.ItemsFolder, fileId, versionId);
            if (!File.Exists(content) || content.EndsWith(".json", StringComparison.Ordinal))
            {
                throw new InvalidServiceOperationException(404, "VERSION_NOT_FOUND", "There is no version " + versionId + ".");
            }

            return content;
        }

        /// <summary>The versions of a file, the latest first.</summary>
        private List<VersionInfo> ReadVersions(string fileId)
        {
            string fileFolder = Path.Combine(this.ItemsFolder, fileId);
            if (!Directory.Exists(fileFolder))
            {
                return new List<VersionInfo>();
            }

            return Directory.GetFiles(fileFolder)
                            .Where(path => !path.EndsWith(".json", StringComparison.Ordinal) && !path.EndsWith(".part", StringComparison.Ordinal))
                            .Select(path =>
                            {
                                VersionRecord record = JsonFile.Read<VersionRecord>(path + ".json");
                                return new VersionInfo
                                {
                                    Id = Path.GetFileName(path),
                                    CreatedOn = record != null && record.CreatedOn.HasValue ? record.CreatedOn.Value : new DateTimeOffset(File.GetLastWriteTimeUtc(path)),
                                    ModifiedBy = record != null ? record.ModifiedBy : null,
                                    Size = new FileInfo(path).Length
                                };
                            })
                            .OrderByDescending(version => version.CreatedOn)
                            .ToList();
        }

        private FolderItem ToFolderItem(string itemId, ItemRecord record)
        {
            var item = new FolderItem
            {
                Type = record.Type,
                Name = record.Name,
                Identifier = itemId,
                CreatedOn = record.CreatedOn,
                ModifiedOn = record.CreatedOn,
                ModifiedBy = this.client.GetPerson(record.CreatedBy)
            };

            VersionInfo latest = record.Type == FileType ? this.ReadVersions(itemId).FirstOrDefault() : null;
            if (latest != null)
            {
                item.VersionIdentifier = latest.Id;
                item.ModifiedOn = latest.CreatedOn;
                item.ModifiedBy = this.client.GetPerson(latest.ModifiedBy);
                item.Size = latest.Size;
            }

            return item;
        }

        private void DeleteItem(string itemId)
        {
            foreach (var child in this.ReadItems().Where(item => item.Value.ParentIdentifier == itemId))
            {
                this.DeleteItem(child.Key);
            }

            File.Delete(this.ItemPath(itemId));
            string itemFolder = Path.Combine(this.ItemsFolder, itemId);
            if (Directory.Exists(itemFolder))
            {
                Directory.Delete(itemFolder, true);
            }
        }

        private class VersionInfo
        {
            public string Id { get; set; }

            public DateTimeOffset CreatedOn { get; set; }

            public string ModifiedBy { get; set; }

            public long Size { get; set; }
        }
    }
}
