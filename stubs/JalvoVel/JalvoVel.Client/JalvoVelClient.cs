// Stands in for the cloud service client: the service's data lives in the folder that the service URI (a file: URI) names; no network.
//
// The folder:
//   users.json                                   [{"Id","IdToken","FirstName","LastName","Unlicensed","AccessTokenLifetime" (optional, seconds)}]
//   <region>/                                    one folder per region (its name is the Location)
//   <region>/<projectId>/project.json            {"Name","RootFolderIdentifier","Users":[user ids with access]}
//   <region>/<projectId>/items/<id>.json         a folder or file: {"Type":"FOLDER"|"FILE","Name","ParentIdentifier"}
//   <region>/<projectId>/items/<fileId>/<versionId>        the content of a version
//   <region>/<projectId>/items/<fileId>/<versionId>.json   optional: {"CreatedOn","ModifiedBy","Alignment"}
//   <region>/<projectId>/sync/<set>/<name>       to-do sync data (JalvoVel.Data)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using JalvoVel.Client.Models;

namespace JalvoVel.Client
{
    public class JalvoVelClient
    {
        private readonly string rootFolder;
        private readonly HttpMessageInvoker invoker;
        private List<UserRecord> users = new List<UserRecord>();
        private UserRecord user;
        private DateTime signedInOn;

        public JalvoVelClient(Uri serviceUri, RetryHandler retryHandler)
        {
            this.rootFolder = serviceUri.LocalPath;
            retryHandler.InnerHandler = new FolderServiceHandler();
            this.invoker = new HttpMessageInvoker(retryHandler, false);
        }

        public AuthenticatedUser CurrentUser { get; private set; }

        public IEnumerable<ServiceRegion> Configuration { get; private set; }

        /// <summary>Signs in the user of users.json whose IdToken is the given token; any other token is answered 401.</summary>
        public Task LoginAsync(string idToken, CancellationToken cancellationToken = default(CancellationToken))
        {
            cancellationToken.ThrowIfCancellationRequested();
            this.users = JsonFile.Read<List<UserRecord>>(Path.Combine(this.rootFolder, "users.json")) ?? new List<UserRecord>();
            this.user = this.users.FirstOrDefault(u => !string.IsNullOrEmpty(idToken) && u.IdToken == idToken);
            if (this.user == null)
            {
                this.CurrentUser = null;
                return Task.FromException(new InvalidServiceOperationException(401, "API_INVALID_ID_TOKEN", "The identity token is not valid."));
            }

            this.CurrentUser = new AuthenticatedUser { UserId = this.user.Id, AuthenticationToken = Guid.NewGuid().ToString("N") };
            this.signedInOn = DateTime.UtcNow;
            return Task.FromResult(true);
        }

        /// <summary>Reads the regions: one for each folder under the service folder.</summary>
        public async Task ReadConfigurationAsync()
        {
            this.Configuration = await this.SendAsync(HttpMethod.Get, "configuration", () =>
                Directory.GetDirectories(this.rootFolder)
                         .OrderBy(folder => folder, StringComparer.Ordinal)
                         .Select(folder => new ServiceRegion
                         {
                             Location = Path.GetFileName(folder),
                             ServiceApiUri = new Uri(folder + Path.DirectorySeparatorChar)
                         })
                         .ToList()).ConfigureAwait(false);
        }

        /// <summary>The projects of every region that the user has access to.</summary>
        public Task<IEnumerable<Project>> GetProjectsAsync()
        {
            return this.SendAsync<IEnumerable<Project>>(HttpMethod.Get, "projects", () =>
            {
                var projects = new List<Project>();
                foreach (string region in Directory.GetDirectories(this.rootFolder))
                {
                    foreach (string folder in Directory.GetDirectories(region))
                    {
                        var record = JsonFile.Read<ProjectRecord>(Path.Combine(folder, "project.json"));
                        if (record != null && this.HasAccess(record))
                        {
                            projects.Add(ProjectClient.ToProject(Path.GetFileName(folder), Path.GetFileName(region), record));
                        }
                    }
                }

                return projects;
            });
        }

        public IProjectClient GetProjectClient(string id, Uri serviceApiUri)
        {
            string regionFolder = serviceApiUri.LocalPath.TrimEnd(Path.DirectorySeparatorChar, '/');
            return new ProjectClient(this, Path.Combine(regionFolder, id), id, Path.GetFileName(regionFolder));
        }

        public async Task<IProjectClient> GetProjectClientAsync(Project project)
        {
            if (this.Configuration == null)
            {
                await this.ReadConfigurationAsync().ConfigureAwait(false);
            }

            ServiceRegion region = this.Configuration.FirstOrDefault(r => r.Location == project.Location);
            if (region == null)
            {
                throw new InvalidServiceOperationException(404, "REGION_NOT_FOUND", "There is no region " + project.Location + ".");
            }

            return this.GetProjectClient(project.Identifier, region.ServiceApiUri);
        }

        internal bool HasAccess(ProjectRecord project)
        {
            return project.Users == null || project.Users.Contains(this.user.Id);
        }

        internal PersonUser GetPerson(string userId)
        {
            UserRecord person = this.users.FirstOrDefault(u => u.Id == userId);
            return person != null
                       ? new PersonUser { FirstName = person.FirstName, LastName = person.LastName }
                       : new PersonUser { FirstName = userId ?? string.Empty, LastName = string.Empty };
        }

        /// <summary>
        /// Sends a request through the retry handler; the innermost handler runs the operation
        /// against the folder once the signed-in user has passed the service's checks.
        /// </summary>
        internal async Task<T> SendAsync<T>(HttpMethod method, string resource, Func<T> operation, CancellationToken cancellationToken = default(CancellationToken))
        {
            var request = new HttpRequestMessage(method, new Uri(resource, UriKind.Relative));
            if (this.CurrentUser != null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", this.CurrentUser.AuthenticationToken);
            }

            request.Properties[FolderServiceHandler.OperationKey] = (Func<object>)(() =>
            {
                this.CheckUser();
                return operation();
            });

            using (HttpResponseMessage response = await this.invoker.SendAsync(request, cancellationToken).ConfigureAwait(false))
            {
                if (!response.IsSuccessStatusCode)
                {
                    throw await InvalidServiceOperationException.FromResponse(response).ConfigureAwait(false);
                }

                return (T)request.Properties[FolderServiceHandler.ResultKey];
            }
        }

        private void CheckUser()
        {
            if (this.user == null || (this.user.AccessTokenLifetime > 0 && (DateTime.UtcNow - this.signedInOn).TotalSeconds > this.user.AccessTokenLifetime))
            {
                throw new InvalidServiceOperationException(401, "API_INVALID_ACCESS_TOKEN", "Not signed in, or the access token has expired.");
            }

            if (this.user.Unlicensed)
            {
                throw new InvalidServiceOperationException(401, "UNAUTHORIZED_LICENSE", "The user has no licence for the service.");
            }
        }
    }
}
