using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Handlers;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Fusion;
using JalvoVel.Client;
using JalvoVel.Client.Models;
using JalvoVel.Data;
using JalvoVel.Data.Models;
using JalvoVel.Data.Sync;
using Brimeto.Identity;
using IProjectClient = JalvoVel.Client.IProjectClient;
using PersonUser = JalvoVel.Client.Models.PersonUser;
using WelsaRo.Interfaces;
using WelsaRo.Models;
using Exception = System.Exception;
using Vector3 = WelsaRo.Models.Vector3;

namespace WelsaRo.Services
{
    /// <summary>
    /// Holds one signed-in session at a time: the cached identity token and the client built from
    /// it are shared by all methods below.
    /// </summary>
    public class JalvoVelService : IJalvoVelService
    {
        /// <summary>
        /// Identity token last passed to Login; the retry handler in GetRegions reuses it to sign
        /// in again when the service rejects an access token, and Logout sets it to null.
        /// </summary>
        private string cachedIdToken;
        
        private const string BrimetoIdentityApplicationName = "localhost.tekla.structures.welsaro";
        private const string BrimetoIdentityApplicationNameStage = "Tekla.Structures";
    
        /// <summary>
        /// Replaced with a new client on every GetRegions call and null before the first one, so
        /// methods that dereference it throw NullReferenceException if called before Login.
        /// </summary>
        private JalvoVelClient mainClient;
        private readonly Uri serviceUri;
        private readonly string clientId = "YOUR_CLIENT_ID";
        private readonly string clientSecret = "YOUR_CLIENT_SECRET";
        private readonly string clientIdStage = "YOUR_STAGE_CLIENT_ID";
        private readonly string clientSecretStage = "YOUR_STAGE_CLIENT_SECRET";
        private readonly ClientCredential clientCredential;
        private readonly AuthenticationContext authCtx;
        /// <summary>
        /// Picks the client credential that matches the environment and then builds the
        /// authentication context around it, so the credential must be set before the context is
        /// created.
        /// </summary>
        public   JalvoVelService(Uri serviceUri, Uri authUri, JalvoVelFeature.AppRealm connectorEnvironment)
        {
            this.serviceUri = serviceUri;

            // Prod and any unlisted environment get the same credential and application name; only
            // Stage differs.
            switch (connectorEnvironment)
            {
                case JalvoVelFeature.AppRealm.Prod:


                    // The "well known client id" and "well known client secret" should be replaced with actual values obtained from Brimeto Identity
                    this.clientCredential = new ClientCredential(this.clientId,
                        this.clientSecret, BrimetoIdentityApplicationName);

                    break;

                // Stage uses its own credential pair and application name and signs in with a
                // redirect to a local address.
                case JalvoVelFeature.AppRealm.Stage:

                    //Create stage client credential
                    this.clientCredential = new ClientCredential(this.clientIdStage
                        , this.clientSecretStage, BrimetoIdentityApplicationNameStage);

                    // Set redirect uri as http://localhost for stage sign in
                    this.clientCredential.RedirectUri = new Uri("http://localhost");

                    break;
                // Falls back to the production credential for any environment value other than
                // Stage.
                default:

                    // The "well known client id" and "well known client secret" should be replaced with actual values obtained from Brimeto Identity
                    this.clientCredential = new ClientCredential(this.clientId,
                        this.clientSecret, BrimetoIdentityApplicationName);

                    break;
            }

            // Create AuthenticationContext and set AuthorityUri property using the auth Url
            this.authCtx = new AuthenticationContext(clientCredential)
            {
                AuthorityUri = authUri
            };

        }

        /// <summary>
        /// Login
        /// </summary>
        /// <param name="idToken">authenticated identity token</param>
        public async virtual Task<bool> Login(string idToken)
        {
            // The token is cached before the check so GetRegions, and its retry handler, can sign
            // in with it.
            cachedIdToken = idToken;
            try
            {
                // check that login works
                await GetRegions();
                return true;
            }
            catch (Exception caught)
            {
                // Clears the cached token and cookies before wrapping the error, so a failed login
                // leaves no usable session; the original exception is kept as the inner exception.
                await Logout();
                throw new Exception("Login failed", caught);
            }
        }

        /// <summary>
        /// Logout from Connect
        /// </summary>
        /// <returns>Task</returns>
        public async virtual Task Logout()
        {
            
            // Only the token and cookie files are cleared here; mainClient keeps its current
            // instance until the next GetRegions call.
            cachedIdToken = null;
            DeleteCookies();
        }

        /// <summary>
        /// Removes all Brimeto Identity Cookies related to given URI
        /// </summary>
        private static void DeleteCookies()
        {
            // A failure to delete one cookie is traced and skipped so the rest are still tried;
            // errors raised while finding cookies (reading a file, reading the AuthUri setting)
            // are not caught here and escape Logout.
            foreach (var cookie in GetBrimetoIdentityCookies())
            {
                try
                {
                    File.Delete(cookie);
                }
                catch (Exception caught)
                {
                    Trace.TraceError("Deleting cookie failed: {0}", caught);
                }
            }
        }

        /// <summary>
        /// Scans every file directly in the user's cookie folder and keeps those whose text
        /// contains the auth host; the query is lazy, so files are read only as the caller
        /// enumerates.
        /// </summary>
        internal static IEnumerable<string> GetBrimetoIdentityCookies()
        {
            // GetFolderPath gives "" where the system has no cookie folder; then there is no cookie to delete.
            var cookiesFolder = Environment.GetFolderPath(Environment.SpecialFolder.Cookies);
            return (cookiesFolder.Length == 0 ? new string[0] : Directory.GetFiles(cookiesFolder))
                .Where(IsBrimetoIdentityCookie);
        }

        private static bool IsBrimetoIdentityCookie(string cookieFile)
        {
            // Reads the AuthUri app setting for each file; a missing setting makes the Uri
            // constructor throw. The host is lower-cased, but Contains compares case-sensitively,
            // so a cookie holding the host in other casing is not matched.
            var authHost = new Uri(ConfigurationManager.AppSettings["AuthUri"]).Host.ToLower();
            return File.ReadAllText(cookieFile).Contains(authHost);
        }

        /// <summary>
        /// Creates a session for a user to the Connect API, using the Identity token provided
        /// </summary>
        /// <returns>Returns an array of all geographic regions</returns>
        public async virtual Task<IEnumerable<string>> GetRegions()
        {
            //handle retry & client refresh
            RetryHandler handler = new RetryHandler();
            // A new client and handler are built on every call, so calling GetRegions again
            // discards the previous session.
            mainClient = new JalvoVelClient(serviceUri, handler);
            // Runs when a request fails: returning true tells the handler to resend the request,
            // returning false lets the failure stand.
            handler.OnFailed = async (response, request, cancellationToken) =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    var e = await InvalidServiceOperationException.FromResponse(response);
                    // An expired or invalid access token is renewed by signing in again with the
                    // cached identity token, and the request's Bearer header is replaced with the
                    // new token before the retry.
                    if (e.ErrorCode == "API_INVALID_ACCESS_TOKEN")
                    {
                        await mainClient.LoginAsync(cachedIdToken, cancellationToken);
                        request.Headers.Authorization =
                            new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer",
                                mainClient.CurrentUser.AuthenticationToken);
                        // retry with the renewed access token
                        return true;
                    }
                    else if (e.ErrorCode == "UNAUTHORIZED_LICENSE")
                    {
                        // A licence rejection is turned into a dedicated exception instead of a
                        // retry; any other 401 error code, or any other status, falls through to
                        // no retry.
                        throw new JalvoVelLicenceCheckException();
                    }
                }

                //licence etc, don't retry
                return false;
            };

            // Signs in and then reads the configuration; the configuration lists one entry per
            // region, and GetProject later looks up a region's service address in it.
            await mainClient.LoginAsync(cachedIdToken);
            await mainClient.ReadConfigurationAsync();
            // Returns one location string per configuration entry, in the order the service gives
            // them.
            return mainClient.Configuration.Select(r => r.Location);
        }

        /// <summary>
        /// Gets the remote projects of user.
        /// </summary>
        /// <returns>remote projects of user</returns>
        public async virtual Task<IEnumerable<IRemoteProject>> GetProjects(string location)
        {
            // Empty and null locations are both rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(location))
            {
                throw new ArgumentNullException("location");
            }

            var remoteProjects = new List<IRemoteProject>();
            // Fetches all of the user's projects and keeps only those in the requested location; a
            // location with no projects gives an empty list, not an error.
            foreach (var r in (await mainClient.GetProjectsAsync()).Where(p => p.Location == location))
            {
                remoteProjects.Add(new RemoteProject()
                {
                    RootId = r.RootFolderIdentifier,
                    Name = r.Name,
                    Id = r.Identifier,
                    Location = location
                });
            }

            return remoteProjects;
        }

        /// <summary>
        /// Returns the project with a status code of 0 on success, or a null project with the
        /// service's HTTP status code when the service reports an error, for example (null, 404);
        /// other exceptions propagate.
        /// </summary>
        public async virtual Task<Tuple<IRemoteProject, int>> GetProject(string location, string projectId)
        {
            if (string.IsNullOrEmpty(location))
            {
                throw new ArgumentNullException("location");
            }

            if (string.IsNullOrEmpty(projectId))
            {
                throw new ArgumentNullException("projectId");
            }
            // First throws InvalidOperationException if the configuration has no entry for the
            // location, which happens before any service call.
            Uri serviceUri = mainClient.Configuration.First(x => x.Location == location).ServiceApiUri;
            IProjectClient locClient = mainClient.GetProjectClient(projectId, serviceUri);
            int code = 0;
            IRemoteProject remoteProject = null;
            try
            {
                var r = await locClient.GetAsync();
                remoteProject = new RemoteProject()
                {
                    RootId = r.RootFolderIdentifier,
                    Name = r.Name,
                    Id = r.Identifier,
                    Location = location
                };
            }
            catch (InvalidServiceOperationException error)
            {
                // Only the status code is kept; the error message is dropped and remoteProject
                // stays null.
                code = error.StatusCode;
            }

            return new Tuple<IRemoteProject, int>(remoteProject, code);
        }

        /// <summary>
        /// Deletes the specified file from the project
        /// </summary>
        /// <param name="project">project</param>
        /// <param name="file">file to be deleted</param>
        public virtual void DeleteFile(IRemoteProject project, IRemoteFile file)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            // Blocks on the asynchronous calls, so service errors arrive wrapped in
            // AggregateException. The delete is addressed by the file's Version value, not its Id.
            mainClient.GetProjectClientAsync(new JalvoVel.Client.Models.Project()
                    {Identifier = project.Id, Location = project.Location}).Result.Files
                .DeleteFileAsync(file.Version).Wait();
        }

        /// <summary>
        /// Upload a FileVersion
        /// </summary>
        /// <param name="path">path of file to be uploaded</param>
        /// <param name="project">project</param>
        /// <param name="folder">folder</param>
        /// <param name="fileName">file name</param>
        /// <param name="progress">progress info</param>
        /// <returns>Imported FileVersion</returns>
        public async Task<IRemoteFile> Upload(string path, IRemoteProject project, IRemoteFolder folder,
            string fileName, Progress progress = null)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            if (folder == null)
            {
                throw new ArgumentNullException("folder");
            }

            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            if (!File.Exists(path))
            {
                throw new FileNotFoundException(path);
            }

            // Arguments and the file's existence are checked before any service call, so a bad
            // path fails with FileNotFoundException without touching the network.
            var locClient =
                await mainClient.GetProjectClientAsync(new JalvoVel.Client.Models.Project() {Identifier = project.Id, Location = project.Location});
            var folderItem = await locClient.Files.UploadFromFileAsync(folder.Id, path, fileName, p =>
            {
                // Fire progress reporting 
                if (progress != null)
                {
                    // Each progress event reports the file name and percentage, for example
                    // "model.ifc 40%", along with the numeric value; with no Progress object the
                    // callback does nothing and the upload cannot be cancelled.
                    progress.Report(string.Format("{0} {1}%", fileName, p.ProgressPercentage), p.ProgressPercentage);
                }
            }, progress != null ? progress.CancellationToken : CancellationToken.None);
            return FromFolderItemInfo(folderItem);
        }

        /// <summary>
        /// Downloads a file version from Server
        /// </summary>
        /// <param name="project">project</param>
        /// <param name="fileName">file name</param>
        /// <param name="fileId">file Identity</param>
        /// <param name="version">file version</param>
        /// <param name="size">size of file</param>
        /// <param name="stream">stream to write</param>
        /// <param name="progress">progress info</param>
        public virtual void DownloadVersion(IRemoteProject project, string fileName, string fileId, string version,
            long size, Stream stream, Progress progress = null)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            if (string.IsNullOrEmpty(version))
            {
                throw new ArgumentNullException("version");
            }

            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            if (size <= 0)
            {
                throw new ArgumentOutOfRangeException("size");
            }

            // One token controls both the download and the copy into the target stream, so
            // cancelling Progress stops either stage.
            var cancellationToken = progress != null ? progress.CancellationToken : CancellationToken.None;

            using (var content = mainClient.GetProjectClientAsync(new JalvoVel.Client.Models.Project()
                    {Identifier = project.Id, Location = project.Location}).Result.Files
                .DownloadAsync(fileId, version, null, p =>
                {
                    // Fire progress reporting 
                    long value = p.BytesTransferred*100/size;
                    // Percentage is computed from the caller's size with integer division, for
                    // example 1536 of 2048 bytes gives 75, and is capped at 100 in case more bytes
                    // arrive than size announced; size above zero is checked earlier, so this
                    // never divides by zero.
                    if (value > 100)
                    {
                        value = 100;
                    }

                    if (progress != null)
                    {
                        progress.Report(string.Format("{0} {1}%", fileName, value), value);
                    }
                }
                    , cancellationToken).Result)
            {
                // Copies the downloaded content into the caller's stream with a 4096-byte buffer;
                // the stream is left open, and the content is disposed when the using block ends.
                content.CopyToAsync(stream, 4096, cancellationToken).Wait();
            }
        }

        /// <summary>
        /// Get file versions for the given file.
        /// </summary>
        /// <param name="project">project of remote project.</param>
        /// <param name="file">file</param>
        /// <returns>List of File versions sorted from most recent to oldest</returns>
        public virtual IEnumerable<ILocalFileVersion> GetFileVersionsList(IRemoteProject project, IRemoteFile file)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            // Each returned version is converted through the same mapping as a folder file and
            // wrapped in a LocalFileVersion, keeping the service's order.
            var versions = mainClient.GetProjectClientAsync(new JalvoVel.Client.Models.Project()
                        {Identifier = project.Id, Location = project.Location}).Result.Files
                    .GetFileVersionsAsync(file.Id).Result;
            var result = new List<LocalFileVersion>();
            foreach (var v in versions)
            {
                result.Add(new LocalFileVersion(FromFolderItemInfo(v)));
            }

            return result;
        }

        /// <summary>
        /// Gets the remote folders.
        /// </summary>
        /// <param name="project">project of remote project</param>
        /// <param name="parentFolder">parent folder.</param>
        /// <returns>Remote Folders</returns>
        public virtual IEnumerable<IRemoteFolder> GetFolders(IRemoteProject project, IRemoteFolder parentFolder)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            // A null parent means "start at the top": the only result is the project's root folder
            // with path "/", and no service call is made.
            if (parentFolder == null)
            {
                return new List<RemoteFolder>()
                {
                    new RemoteFolder()
                    {
                        Id = project.RootId,
                        Path = "/",
                        RootFolder = true
                    }
                };
            }

            var items =
                mainClient.GetProjectClientAsync(new JalvoVel.Client.Models.Project()
                            {Identifier = project.Id, Location = project.Location})
                        .Result.Files
                        .GetFolderItemsAsync(parentFolder.Id).Result;
            var folders = new List<RemoteFolder>();
            // Only items typed FOLDER are kept; each child path joins the parent path and its
            // name, so "/" and "Docs" give "/Docs".
            foreach (var folder in items.Where(i => i.Type == "FOLDER"))
            {
                // The folder is given an Id, Name and Path; RootFolder is not set here.
                folders.Add(new RemoteFolder()
                {
                    Id = folder.Identifier, Name = folder.Name, Path = Path.Combine(parentFolder.Path, folder.Name)
                });
            }

            return folders;
        }

        /// <summary>
        /// Deletes a folder
        /// </summary>
        /// <param name="folder">folder to be deleted</param>
        public virtual void DeleteFolder(IRemoteProject project, IRemoteFolder folder)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            if (folder == null)
            {
                throw new ArgumentNullException("folder");
            }

            // Blocks until the service finishes, so errors come back wrapped in
            // AggregateException.
            mainClient.GetProjectClientAsync(new JalvoVel.Client.Models.Project()
                    {Identifier = project.Id, Location = project.Location}).Result.Files
                .DeleteFolderAsync(folder.Id).Wait();
            return;
        }

        /// <summary>
        /// Creates the folder.
        /// </summary>
        /// <param name="parentFolder">parent folder.</param>
        /// <param name="name">name of new folder.</param>
        /// <returns>Returns IRemoteFolder of newly created folder</returns>
        public virtual IRemoteFolder CreateFolder(IRemoteProject project, IRemoteFolder parentFolder, string name)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("folder");
            }

            // A null parent sends a null parent id to the service; the check above rejects a null
            // or empty name, although the exception names the parameter "folder".
            var item = mainClient.GetProjectClientAsync(new JalvoVel.Client.Models.Project()
                    {Identifier = project.Id, Location = project.Location})
                .Result.Files.CreateFolderAsync(parentFolder?.Id, name).Result;

            // With a parent the path is built under the parent path; without one it is the bare
            // folder name, with no leading "/".
            return new RemoteFolder()
            {
                Id = item.Identifier, Name = item.Name, Path = parentFolder != null
                    ? Path.Combine(parentFolder.Path, item.Name)
                    : item.Name
            };
        }
        /// <summary>
        /// Get the remote files.
        /// </summary>
        /// <param name="parentFolder">parent folder.</param>
        /// <returns>Get a list of Remote Files</returns>
        public virtual IEnumerable<IRemoteFile> GetFiles(IRemoteProject project, IRemoteFolder folder)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            if (folder == null)
            {
                throw new ArgumentNullException("folder");
            }

            var items = mainClient.GetProjectClientAsync(new JalvoVel.Client.Models.Project()
                        {Identifier = project.Id, Location = project.Location})
                    .Result.Files
                    .GetFolderItemsAsync(folder.Id).Result;
            // Only items typed FILE are kept, so folders in the same listing are skipped.
            var files = new List<RemoteFile>();

            //Add all the files to the list
            foreach (var file in items.Where(i => i.Type == "FILE"))
            {
                files.Add(FromFolderItemInfo(file));
            }

            return files;
        }

        /// <summary>
        /// Get the Reference Model's Alignment
        /// </summary>
        /// <param name="project">project</param>
        /// <param name="fileId">file Id</param>
        /// <param name="versionId">version Id.</param>
        /// <returns>Return Alignment Information</returns>
        public virtual IReferenceModelAlignment GetAlignment(IRemoteProject project, string fileId, string versionId)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            if (fileId == null)
            {
                throw new ArgumentNullException("fileId");
            }

            if (versionId == null)
            {
                throw new ArgumentNullException("versionId");
            }

            var locClient = mainClient.GetProjectClientAsync(new JalvoVel.Client.Models.Project()
                {Identifier = project.Id, Location = project.Location}).Result;

            ReferenceModelAlignment result = null;

            try
            {
                // Any failure, including service errors wrapped by Result, is caught below and
                // turned into a null result.
                var alignment = locClient.Files.GetAlignmentAsync(fileId, versionId).Result;

                //Assuming that all local files that we support use inverted Z axis. 
                Vector3 directionX = new Vector3()
                        {X = alignment.DirectionX, Y = alignment.DirectionY, Z = alignment.DirectionZ},
                    axisZ = new Vector3() {X = alignment.AxisX, Y = alignment.AxisY, Z = alignment.AxisZ},
                    axisY = Vector3.Cross(axisZ, directionX);

                // The Y axis is derived from the raw axis and direction vectors with Cross, taking
                // axisZ first, before any of them are normalized; all three are then normalized.
                directionX.Normalize();
                axisY.Normalize();
                axisZ.Normalize();
                result = new ReferenceModelAlignment()
                {
                    AxisX = directionX,
                    AxisY = axisY,
                    AxisZ = axisZ,
                    Origin = new Vector3()
                    {
                        X = alignment.LocationX,
                        Y = alignment.LocationY,
                        Z = alignment.LocationZ
                    },
                    Scale = alignment.Scale
                };
            }
            catch (Exception caught)
            {
                // The error is traced and not rethrown, so callers see null for both a missing
                // alignment and a failed request.
                Trace.TraceError(caught.ToString());
            }

            return result;
        }

        /// <summary>
        /// Set the Reference Model's Alignment
        /// </summary>
        /// <param name="project">project</param>
        /// <param name="fileId">file Id</param>
        /// <param name="versionId">version Id.</param>
        /// <param name="referenceModelAlignment">Align Information</param>
        public virtual void SetAlignment(IRemoteProject project, string fileId, string versionId,
            IReferenceModelAlignment referenceModelAlignment)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            if (fileId == null)
            {
                throw new ArgumentNullException("fileId");
            }

            if (versionId == null)
            {
                throw new ArgumentNullException("versionId");
            }

            if (referenceModelAlignment == null)
            {
                throw new ArgumentNullException("alignment");
            }

            // Both vectors sent are normalized first; AxisY is not sent, since GetAlignment
            // derives it again from the other two.
            var locClient = mainClient.GetProjectClientAsync(new JalvoVel.Client.Models.Project() { Identifier = project.Id, Location = project.Location }).Result;

            //Assuming that all local files that we support use inverted Z axis.
            referenceModelAlignment.AxisX.Normalize();
            referenceModelAlignment.AxisZ.Normalize();
            // Maps the inverse of GetAlignment: the local Z axis goes into the service's Axis
            // fields and the local X axis into its Direction fields.
            Alignment alignment = new Alignment()
            {
                AxisX = referenceModelAlignment.AxisZ.X,
                AxisY = referenceModelAlignment.AxisZ.Y,
                AxisZ = referenceModelAlignment.AxisZ.Z,
                DirectionX = referenceModelAlignment.AxisX.X,
                DirectionY = referenceModelAlignment.AxisX.Y,
                DirectionZ = referenceModelAlignment.AxisX.Z,
                LocationX = referenceModelAlignment.Origin.X,
                LocationY = referenceModelAlignment.Origin.Y,
                LocationZ = referenceModelAlignment.Origin.Z,
                Scale = referenceModelAlignment.Scale
            };

            var result = locClient.Files.SetAlignmentAsync(fileId, alignment, versionId).Result;
        }

        /// <summary>
        /// A null project returns silently instead of throwing.
        /// </summary>
        public async Task PullTodos(IRemoteProject project)
        {
            if (project == null)
            {
                return;
            }

            using (var storage = await GetLocalDataStorage(project, GetLocalStorage(project.Id)))
            {
                // The sync client works against the opened storage, which the using block disposes
                // after the last pull.
                SyncClient remoteStorage = await SyncClient.CreateAsync(mainClient, storage);
                await storage.Todos.PullAsync(remoteStorage);
                await storage.Comments.PullAsync(remoteStorage);
                await storage.Views.PullAsync(remoteStorage);
                await storage.Thumbnails.PullAsync<JalvoVel.Data.Models.View>(remoteStorage);
                await storage.Files.PullAsync(remoteStorage);
            }
        }

        /// <summary>
        /// A null project returns silently instead of throwing.
        /// </summary>
        public async Task PullAndPushTodos(IRemoteProject project)
        {
            if (project == null)
            {
                return;
            }

            using (var storage = await GetLocalDataStorage(project, GetLocalStorage(project.Id)))
            {
                SyncClient remoteStorage = await SyncClient.CreateAsync(mainClient, storage);
                await storage.Todos.PullAsync(remoteStorage);
                await storage.Views.PullAsync(remoteStorage);
                await storage.Comments.PullAsync(remoteStorage);
                await storage.Thumbnails.PullAsync<JalvoVel.Data.Models.View>(remoteStorage);
                await storage.Files.PullAsync(remoteStorage);
                await storage.Todos.PushAsync(remoteStorage);
                await storage.Views.PushAsync(remoteStorage);
                await storage.Comments.PushAsync(remoteStorage);
            }
        }

        /// <summary>
        /// Gets the folder for todo files
        /// Creates a new folder if does not exist 
        /// </summary>
        public virtual IRemoteFolder GetToDoFileFolder(IRemoteProject project, string folderName)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            // Searches only the direct children of the project's root folder, never deeper levels.
            IRemoteFolder parentFolder = null, toDoFileFolder = null;
            parentFolder = new RemoteFolder()
            {
                Id = project.RootId, Path = "/", RootFolder = true
            };
            var items =
                mainClient.GetProjectClientAsync(new JalvoVel.Client.Models.Project()
                            {Identifier = project.Id, Location = project.Location})
                        .Result.Files
                        .GetFolderItemsAsync(parentFolder.Id).Result;
            // If several root folders share the name, the last one listed wins.
            foreach (var folder in items.Where((i => i.Type == "FOLDER" && i.Name == folderName)))
            {
                toDoFileFolder = new RemoteFolder()
                {
                    Id = folder.Identifier,
                    Path = "/" + folderName,
                    RootFolder = false
                };
            }


            // When no folder has that name a new one is created under the root, and its path
            // becomes "/" plus the name.
            if (toDoFileFolder is null)
            {
                // CreateFolder only reads the parent's Id and Path, so this Name does not affect
                // the created folder.
                parentFolder.Name = "/";
                toDoFileFolder = this.CreateFolder(project, parentFolder, folderName);
            }


            if (toDoFileFolder != null)
            {
                toDoFileFolder.Name = folderName;
            }

            return toDoFileFolder;
        }

        /// <summary>
        /// Returns a valid local storage path.
        /// </summary>
        public string GetLocalStorage(string projectId)
        {
            // Throws when the system reports no local application data folder, so no storage path
            // is ever built relative to the working directory.
            var appDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (string.IsNullOrEmpty(appDataFolderPath))
            {
                throw new Exception("Local application data not set");
            }

            return Path.Combine(appDataFolderPath,
                "Tekla Structures\\WelsaRo",
                typeof(JalvoVelService).Assembly.GetName().Version.ToString(),
                mainClient.CurrentUser.UserId,
                projectId);
        }

        /// <summary>
        /// Returns existing storage when it can be kept, otherwise creates storage from the
        /// service; the caller owns and disposes the result.
        /// </summary>
        private async Task<JalvoVel.Data.IStorage> GetLocalDataStorage(IRemoteProject project,
            string localStoragePath)
        {
            IStorage localStorage = null;

            // Without existing storage the method goes straight to creating new storage from the
            // service.
            if (Storage.Exists(localStoragePath))
            {
                try
                {
                    // If opening fails, localStorage is still null, so RemoveLocalStorage only
                    // tries to delete the storage file.
                    localStorage = new Storage(localStoragePath);
                }
                catch (Exception)
                {
                    // If the storage file cannot be deleted, the storage is opened again here
                    // without a catch, so a second failure reaches the caller.
                    if (!RemoveLocalStorage(localStorage, localStoragePath))
                    {
                        return new Storage(localStoragePath);
                    }
                }

                if (localStorage != null)
                {
                    Guid userId;
                    // Storage whose current user identifier parses as a Guid is disposed and
                    // deleted so it can be rebuilt; storage whose identifier does not parse is
                    // returned as is.
                    if (Guid.TryParse(localStorage.CurrentUserIdentifier, out userId))
                    {
                        if (!RemoveLocalStorage(localStorage, localStoragePath))
                        {
                            return new Storage(localStoragePath);
                        }
                    }
                    else
                    {
                        // This is the only path that returns the storage as already opened,
                        // without a sync download.
                        return localStorage;
                    }
                }
            }


            // Reached when no storage existed or the old storage file was deleted; the sync client
            // then creates storage at the same path.
            var clientProject = new JalvoVel.Client.Models.Project()
                {Identifier = project.Id, Location = project.Location};
            var locClient = await mainClient.GetProjectClientAsync(clientProject);

            return await JalvoVel.Data.Sync.SyncClient.Create(locClient)
                .CreateStorageAsync(localStoragePath);
        }

        /// <summary>
        /// Returns true when the storage file was deleted and false when deletion hit an
        /// IOException; other exceptions, such as denied access, propagate.
        /// </summary>
        private bool RemoveLocalStorage(IStorage localStorage, string localStoragePath)
        {
            var localStorageFile = Path.Combine(localStoragePath, ".storage");

            if (localStorage != null)
            {
                // Disposes the storage before deleting its file, since an open storage may still
                // hold the file.
                localStorage.Dispose();
                localStorage = null;
            }

            try
            {
                // File.Delete does not throw when the file is already gone, so a missing file
                // still counts as removed.
                File.Delete(localStorageFile);
            }
            catch (IOException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts a service folder item into the application's file model, filling in missing
        /// dates.
        /// </summary>
        private static RemoteFile FromFolderItemInfo(FolderItem file)
        {
            // A missing creation time becomes the current local time, and a missing modification
            // time copies the creation time, so Modified is never earlier than Created for such
            // items.
            DateTime created = file.CreatedOn.HasValue
                    ? file.CreatedOn.Value.DateTime
                    : DateTime.Now
                , modified = file.ModifiedOn.HasValue
                    ? file.ModifiedOn.Value.DateTime
                    : created;

            // ModifiedBy is dereferenced, so an item without it throws NullReferenceException; the
            // name is first and last name joined by one space.
            return new RemoteFile()
            {
                Created = created,
                Modified = modified,
                Name = file.Name,
                Version = file.VersionIdentifier,
                Id = file.Identifier,
                ModifiedBy = file.ModifiedBy.FirstName + " " + file.ModifiedBy.LastName,
                Size = file.Size
            };
        }

    }
}
