using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Fusion;
using static Fusion.App;
using IfcModelCollaboration;
using WelsaRo.Models;
using WelsaRo.UI;

namespace WelsaRo
{
    /// <summary>
    /// This class contains the logic of the Extension.
    /// </summary>
    public partial class JalvoVelFeature : Feature, Interfaces.IFeatureLogic
    {
        /// <summary>
        /// Stores the injected services and creates its own MarkupStorage. Data is not set here:
        /// InitializeLogic creates it, so no operation that touches Data may run before Initialize.
        /// </summary>
        internal JalvoVelFeature(
            Interfaces.IJalvoVelService jalvoVelService, 
            Interfaces.IJalvoVelDesktopService jalvoVelDesktopService, 
            Services.LocalFilesService localFilesService, 
            Interfaces.ITeklaStructuresService teklaStructuresService, 
            Interfaces.ITextMarkFromObject textMarkFromObject,
            Services.ExportService exportService, 
            Interfaces.ISettings settings)
        {
            JalvoVelService = jalvoVelService;
            JalvoVelDesktopService = jalvoVelDesktopService;
            LocalFilesService = localFilesService;
            TeklaStructuresService = teklaStructuresService;
            ExportService = exportService;
            Settings = settings;
            TextMarkFromObject = textMarkFromObject;

            // One MarkupStorage per feature instance, later shared by the markup view models and
            // by ViewServices.
            MarkupStorage = new Services.MarkupStorage();
        }

        #region Operations performed by the Logic layer

        // User login
        /// <param id="IdToken">The Brimeto Identity id token of the user</param>
        /// <summary>Request authentication in JalvoVel</summary>
        public async Task<bool> Login(string IdToken)
        {
            // Stays false when the service refuses the login; in that case the method returns
            // false without throwing.
            bool loginResult = false;
            // The busy scope covers both the login call and the project initialization that
            // follows it.
            using (this.Data.Busy())
            {
                // A failure in either JalvoVelService.Login or InitializeProject lands in this
                // catch.
                try
                {
                    loginResult = await JalvoVelService.Login(IdToken);
                    // Marked logged in before InitializeProject because that method does nothing
                    // unless UserLoggedIn is true; a refused login leaves both undone.
                    if (loginResult)
                    {
                        Data.UserLoggedIn = true;
                        await InitializeProject();
                    }
                }
                catch (Exception ex)
                {
                    // The state is reset and the service logged out before rethrowing, so a
                    // half-finished login does not leave UserLoggedIn true; the original exception
                    // is kept as the inner exception.
                    Data.UserLoggedIn = false;
                    await JalvoVelService.Logout();
                    throw new Exception("Login failed", ex);
                }
            }
            return loginResult;
        }

        // User logout
        /// <summary>Request that the currently logged in user be logged out.</summary>
        public async Task Logout()
        {
            using (Data.Busy())
            {
                // The service logout is skipped when nobody is logged in, but the local flag and
                // project are still cleared below.
                if (Data.UserLoggedIn)
                {
                    await JalvoVelService.Logout();
                }

                Data.UserLoggedIn = false;
                // Passing null disables the to-do panel and clears the adapter's project, which
                // leaves the UI in its logged-out state.
                await SetProject(null);
            }
        }

        public async Task<bool> AttachProject(Interfaces.IRemoteProject project)
        {
            using (this.Data.Busy())
            {
                // The bound-project check comes before the open-model check, so a model that
                // already has a binding reports that first.
                if (TeklaStructuresService.GetJalvoVelProjectBoundToCurrentModel() != null)
                {
                    throw new Exception(this.Host.UI.GetLocalizedText("JalvoVel.ProjectAlreadyBound"));
                }

                if (!TeklaStructuresService.IsModelOpen)
                {
                    throw new Exception(Host.UI.GetLocalizedText("JalvoVel.FirstOpenModel"));
                }

                // The binding is written into the model as the project's Id and Location;
                // SetProject, which also pulls to-dos, runs only when this write succeeds.
                bool result = this.TeklaStructuresService.SetJalvoVelProjectBoundToCurrentModel(new ProjectData(project.Id, project.Location));
                if (result)
                {
                    await SetProject(project);
                }

                return result;
            }
        }

        public async Task<bool> DetachProject()
        {
            using (this.Data.Busy())
            {
                // Unbinding is done by writing a ProjectData with empty Id and Location rather
                // than by a separate removal call.
                bool result = this.TeklaStructuresService.SetJalvoVelProjectBoundToCurrentModel(new ProjectData(string.Empty, string.Empty));
                if (result)
                {
                    // Local folders are removed and the project cleared only after the model write
                    // succeeds; a failed write changes nothing.
                    this.LocalFilesService.RemoveFolders();
                    await SetProject(null);
                }
                return result;
            }
        }

        public async Task<IList<Interfaces.IRemoteProject>> GetProjectsList(string location)
        {
            using (this.Data.Busy())
            {
                // ToList runs inside the busy scope, so the whole list is built before the scope
                // ends.
                return (await this.JalvoVelService.GetProjects(location)).ToList();
            }
        }

        public async Task<IList<string>> GetRegionsList()
        {
            using (this.Data.Busy())
            {
                // When no user is logged in, the service is not called and an empty list comes
                // back.
                var regions = this.Data.UserLoggedIn ? await this.JalvoVelService.GetRegions() : Enumerable.Empty<string>();
                return regions.ToList();
            }
        }

        /// <summary>
        /// Performs the IFC export and upload to JalvoVel
        /// </summary>
        /// <param name="exportVersionData">Parameters to define the version of the export</param>
        /// <param name="folder">Destination folder in JalvoVel</param>
        /// <param name="progress">Updates the UI from the extension layer</param>
        /// <returns>Tuple containing the uploaded file and the IFC export errors, or null when the upload or storing the settings failed</returns>
        public async Task<Tuple<Interfaces.IRemoteFile, IfcModelCollaboration.Errors>> Export(Interfaces.IRemoteFolder folder, ExportVersionData exportVersionData, string basePointName, Fusion.Progress progress, bool pours = false, bool storeSettings = true)
        {
            // This method does not enter Data.Busy; the caller's progress object is the only
            // feedback the user gets.
            progress.Report(this.Host.UI.GetLocalizedText("JalvoVel.PrepExport"));

            string outputFile = null; // initialize here so that finally can catch everything and cleanup.
            try
            {
                Errors ifcExportError;
                // When ExportModel returns false, the result is a tuple with a null file and the
                // export errors, and ExportCheck then reads the error code from it.
                if (ExportService.ExportModel(exportVersionData, out ifcExportError, out outputFile, folder.Name, basePointName, pours))
                {
                    Interfaces.IRemoteFile remoteFile;
                    // Any exception thrown by the upload is swallowed and turned into a null
                    // result, which ExportCheck reports as a generic error.
                    try
                    {
                        // For example, an export version named "Level2" is uploaded as
                        // "Level2.ifc".
                        string fileName = exportVersionData.Name + ".ifc";
                        remoteFile = await JalvoVelService.Upload(outputFile, Data.Project, folder, fileName, progress);
                    }
                    catch
                    {
                        return null;
                    }

                    // The settings are stored only after a successful upload; if storing fails,
                    // null is returned even though the file is already uploaded.
                    if (storeSettings)
                    {
                        bool result = ExportService.SetExportSettings(exportVersionData);

                        if (!result)
                        {
                            return null;
                        }
                    }

                    return new Tuple<Interfaces.IRemoteFile, Errors>(remoteFile, ifcExportError);
                }
                else
                {
                    return new Tuple<Interfaces.IRemoteFile, Errors>(null, ifcExportError);
                }
            }
            finally // Cleanup the output path
            {
                // The finally block deletes the temporary export on every path, including the null
                // returns and exceptions. outputFile stays null if ExportModel throws before
                // assigning it.
                if (!string.IsNullOrEmpty(outputFile))
                {
                    this.LocalFilesService.TryDelete(outputFile);
                }
            }
        }

        public Task<IList<Interfaces.IRemoteFile>> GetFilesList(Interfaces.IRemoteFolder folder)
        {
            // Both the busy scope and the service calls run on the thread-pool thread.
            return Task.Run(() =>
            {
                using (this.Data.Busy())
                {
                    var fileList = new List<Interfaces.IRemoteFile>();

                    foreach (var file in this.JalvoVelService.GetFiles(this.Data.Project, folder))
                    {
                        // Path.GetExtension keeps the dot, and the result is lower-cased before
                        // the lookup; for example, "Model.IFC" becomes ".ifc". Files with
                        // unsupported extensions are left out of the list.
                        var extension = Path.GetExtension(file.Name);
                        
                        if (this.TeklaStructuresService.SupportedReferenceModelExtensions.Contains(extension.ToLower()))
                        {
                            // Settings are looked up by the file name without its extension, so
                            // "Level2.ifc" is looked up as "Level2", the same name Export appended
                            // ".ifc" to.
                            if (this.ExportService.GetExportSettings(Path.GetFileNameWithoutExtension(file.Name)) != null)
                            {
                                file.CanExport = true;
                            }

                            fileList.Add(file);
                        }
                    }

                    // The cast makes the lambda's return type match Task<IList<IRemoteFile>>.
                    return (IList<Interfaces.IRemoteFile>)fileList;
                }
            });
        }

        public Task<IList<Interfaces.ILocalFileVersion>> GetFileVersionsList(Interfaces.IRemoteFile file)
        {
            return Task.Run(() =>
            {
                using (this.Data.Busy())
                {
                    var versionList = this.JalvoVelService.GetFileVersionsList(this.Data.Project, file).ToList();

                    // Each remote version gets its local metadata path and the content path stored
                    // for it. CopyExists is checked only when a content path was stored, and both
                    // paths are resolved to absolute paths for the check.
                    foreach (var version in versionList)
                    {
                        version.MetadataPath = this.LocalFilesService.GetMetadataPath(version);
                        version.ContentPath = this.LocalFilesService.LoadContentPath(version.MetadataPath);
                        if (version.ContentPath != null)
                        {
                            version.CopyExists = this.LocalFilesService.Exist(this.TeklaStructuresService.GetAbsolutePath(version.MetadataPath), this.TeklaStructuresService.GetAbsolutePath(version.ContentPath));
                        }
                    }

                    // Guid.Empty means the remote file is not linked to any reference model in
                    // this model.
                    var referenceModelId = this.LocalFilesService.GetReferenceModelId(file);
                    if (referenceModelId != Guid.Empty)
                    {
                        var referenceModel = this.TeklaStructuresService.GetReferenceModelByGuid(referenceModelId);
                        if (referenceModel != null)
                        {
                            // When the linked instance differs from the known versions, a
                            // pseudo-version pointing at the instance's current path is put at
                            // index 0, so it appears first in the list.
                            if (this.LocalFilesService.IsNewReferenceModelInstanceVersion(file, referenceModel))
                            {
                                versionList.Insert(0, new LocalFileVersion(file)
                                {
                                    MetadataPath = null, // path will be set back when upload is finished
                                    IsNewVersion = true,
                                    ContentPath = referenceModel.Path
                                });
                            }
                        }
                        else
                        {
                            // The linked instance no longer exists in the model, so the link is
                            // dropped and every version loses its local metadata path and copy
                            // flag.
                            this.LocalFilesService.RemoveReferenceModelId(file, referenceModelId);

                            foreach (var ver in versionList)
                            {
                                ver.MetadataPath = null;
                                ver.CopyExists = false;
                            }
                        }
                    }

                    return (IList<Interfaces.ILocalFileVersion>)versionList;
                }
            });
        }

        public Task DeleteFile(Interfaces.IRemoteFile file)
        {
            return Task.Run(() =>
            {
                using (this.Data.Busy())
                {
                    this.JalvoVelService.DeleteFile(this.Data.Project, file);
                }
            });
        }

        public bool DownloadFileVersion(Interfaces.ILocalFileVersion version, string folderName)
        {
            // Download file
            var downloaded = true;
            // All the work runs in the progress dialog's callback, and the callback reports
            // success or failure through the captured downloaded flag.
            this.Host.UI.ShowProgressDialog(progress =>
            {
                progress.Report(this.Host.UI.GetLocalizedText("JalvoVel.PrepDownload"));
                // CompleteVersionDownload receives a callback that streams this version's content
                // into the given stream; it returns the local content path.
                var contentPath = this.LocalFilesService.CompleteVersionDownload(
                    version.File,
                    version.File.Version,
                    stream => this.JalvoVelService.DownloadVersion(this.Data.Project, version.File.Name, version.File.Id, version.File.Version, version.File.Size, stream, progress));

                progress.Report(this.Host.UI.GetLocalizedText("JalvoVel.UpdatingTeklaStructures"));
                var referenceModelId = this.LocalFilesService.GetReferenceModelId(version.File);
                // The stored alignment is fetched before branching, but it is used only when a new
                // reference model is inserted.
                var alignment = this.JalvoVelService.GetAlignment(Data.Project, version.File.Id, version.File.Version);
                // A file that is already linked only has its path changed, so the instance's
                // current placement is kept.
                if (referenceModelId != Guid.Empty)
                {                    
                    downloaded &= this.TeklaStructuresService.ChangeReferenceModelPath(referenceModelId, contentPath);
                }
                else
                {
                    // Without a stored alignment the scale is 1.
                    double scale = alignment != null ? alignment.Scale : 1;
                    Guid newReferenceModelId;
                    // The insert at (0,0,0) runs inside the scope returned by
                    // SwitchWorkplaneTo(alignment, true).
                    using (this.TeklaStructuresService.SwitchWorkplaneTo(alignment, true))
                    {
                         newReferenceModelId = this.TeklaStructuresService.InsertReferenceModel(new ReferenceModelLocation(0, 0, 0), scale, contentPath, folderName);
                    }
                    // An empty Guid from InsertReferenceModel means the insert failed, so no link
                    // is recorded.
                    if (newReferenceModelId == Guid.Empty)
                    {
                        downloaded = false;
                    }
                    else
                    {
                        this.LocalFilesService.SetReferenceModelId(version.File, newReferenceModelId);

                        referenceModelId = newReferenceModelId;
                    }
                }

                // On success, the instance's path is read back, and the mapping from the
                // downloaded content path to that path is stored for GetFileVersionsList to find
                // later.
                if (downloaded)
                {
                    var referenceModelInstance = this.TeklaStructuresService.GetReferenceModelByGuid(referenceModelId);
                    version.ContentPath = referenceModelInstance.Path;
                    version.CopyExists = true;

                    this.LocalFilesService.StoreContentPath(contentPath, version.ContentPath);
                }
            });

            return downloaded;
        }

        public Interfaces.ILocalFileVersion UploadFileVersion(string path, Interfaces.IRemoteFile file, Interfaces.IRemoteFolder folder)
        {
            Interfaces.ILocalFileVersion localVersion = null;
            // The upload runs synchronously in the dialog callback; .Result blocks that callback
            // until the upload finishes.
            this.Host.UI.ShowProgressDialog(progress =>
            {
                progress.Report(this.Host.UI.GetLocalizedText("JalvoVel.PrepUpload"));
                // path may be relative to the model, so it is resolved first. The original value
                // is kept for the StartsWith(".") test below.
                var localPath = this.TeklaStructuresService.GetAbsolutePath(path);
                // For a zip archive this gives the extracted IFC path; otherwise it gives
                // localPath itself, which is what the comparison at the end tests.
                var ifcFile = this.LocalFilesService.DecompressZip(localPath, file.Name);
                var remoteFile = this.JalvoVelService.Upload(ifcFile, Data.Project, folder, file.Name, progress).Result;
                // Returns the content path recorded for the new remote version.
                var contentPath = this.LocalFilesService.CompleteVersionUpload(remoteFile, localPath);

                progress.Report(this.Host.UI.GetLocalizedText("JalvoVel.UpdatingTeklaStructures"));
                var referenceModelId = this.LocalFilesService.GetReferenceModelId(file);

                // By this point the upload has already happened; a file with no linked reference
                // model still ends in this exception.
                if (referenceModelId == Guid.Empty)
                {
                    throw new Exception(this.Host.UI.GetLocalizedText("JalvoVel.ReferenceNotFoundLocal"));
                }

                // The reference model is re-pointed to the new content path only when path does
                // not start with "."; a failed re-point throws.
                if (!path.StartsWith(".") && !this.TeklaStructuresService.ChangeReferenceModelPath(referenceModelId, contentPath))
                {
                    throw new Exception(this.Host.UI.GetLocalizedText("JalvoVel.ErrorUpdatingModelTS"));
                }
                var referenceModelInstance = this.TeklaStructuresService.GetReferenceModelByGuid(referenceModelId);
                if (referenceModelInstance == null)
                {
                    throw new Exception(this.Host.UI.GetLocalizedText("JalvoVel.CannotFindModelTS"));
                }
                var alignment = this.TeklaStructuresService.GetReferenceModelAlignment(referenceModelInstance, folder.Name);
                // The alignment is taken from the instance as now placed and stored against the
                // uploaded version, so a later download of it can place it the same way.
                JalvoVelService.SetAlignment(Data.Project, remoteFile.Id, remoteFile.Version, alignment);

                // Store referenceModelPath
                var accessPath = this.LocalFilesService.StoreContentPath(contentPath, referenceModelInstance.Path);

                // localVersion stays null if anything above throws, so callers receive null in
                // that case.
                localVersion = new LocalFileVersion(remoteFile)
                {
                    MetadataPath =  accessPath,
                    ContentPath =  referenceModelInstance.Path,
                    CopyExists = true
                };

                // The extracted IFC file is deleted only on success; an exception above leaves it
                // on disk. A plain IFC file is the model's own and stays.
                if (ifcFile != localPath)
                {
                    this.LocalFilesService.TryDelete(ifcFile);
                }
            });
            return localVersion;
        }

        public Interfaces.ILocalFileVersion UploadFile(string path, string fileName, Interfaces.IRemoteFolder folder, Guid referenceModelId)
        {
            Interfaces.ILocalFileVersion localVersion = null;
            // Same flow as UploadFileVersion, but for a reference model that is not linked yet:
            // the link to the new remote file is written first, and the instance is looked up
            // before its path is changed.
            this.Host.UI.ShowProgressDialog(progress =>
            {
                progress.Report(this.Host.UI.GetLocalizedText("JalvoVel.PrepUpload"));
                var localPath = this.TeklaStructuresService.GetAbsolutePath(path);
                var ifcFile = this.LocalFilesService.DecompressZip(localPath, fileName);
                // .Result blocks the dialog callback until the upload completes.
                var remoteFile = JalvoVelService.Upload(ifcFile, Data.Project, folder, fileName, progress).Result;
                var contentPath = LocalFilesService.CompleteVersionUpload(remoteFile, localPath);

                progress.Report(this.Host.UI.GetLocalizedText("JalvoVel.UpdatingTeklaStructures"));

                // save relation to local storage
                LocalFilesService.SetReferenceModelId(remoteFile, referenceModelId);

                // The link is already saved at this point, so a missing instance throws with the
                // link left in place.
                var referenceModelInstance = this.TeklaStructuresService.GetReferenceModelByGuid(referenceModelId);

                if (referenceModelInstance == null)
                {
                    throw new Exception(this.Host.UI.GetLocalizedText("JalvoVel.CannotFindModelTS"));
                }
                if (!path.StartsWith(".") && !this.TeklaStructuresService.ChangeReferenceModelPath(referenceModelId, contentPath))
                {
                    throw new Exception(this.Host.UI.GetLocalizedText("JalvoVel.ErrorUpdatingModelTS"));
                }

                var alignment = this.TeklaStructuresService.GetReferenceModelAlignment(referenceModelInstance, folder.Name);
                JalvoVelService.SetAlignment(Data.Project, remoteFile.Id, remoteFile.Version, alignment);

                // Store referenceModelPath
                var metadataPath = this.LocalFilesService.StoreContentPath(contentPath, referenceModelInstance.Path);
                // Unlike UploadFileVersion, CopyExists is computed from the stored paths here
                // rather than set to true.
                localVersion = new LocalFileVersion(remoteFile)
                {
                    MetadataPath = metadataPath,
                    ContentPath = referenceModelInstance.Path,
                    CopyExists = this.LocalFilesService.Exist(metadataPath, referenceModelInstance.Path)
                };

                if (ifcFile != localPath)
                {
                    this.LocalFilesService.TryDelete(ifcFile);
                }
            });
            return localVersion;
        }


        public Task<IList<Interfaces.IRemoteFolder>> GetFoldersList(Interfaces.IRemoteFolder parentFolder)
        {
            return Task.Run(() =>
            {
                using (this.Data.Busy())
                {
                    var folders = new List<Interfaces.IRemoteFolder>();
                    foreach (var folder in this.JalvoVelService.GetFolders(this.Data.Project, parentFolder))
                    {
                        // The root folder is shown under the current project's name instead of its
                        // own name.
                        if (folder.RootFolder)
                        {
                            folder.Name = this.Data.Project.Name;
                        }
                        folders.Add(folder);
                    }
                    return (IList<Interfaces.IRemoteFolder>)folders;
                }
            });
        }

        public Task<Interfaces.IRemoteFolder> CreateFolder(Interfaces.IRemoteFolder parentFolder, string name)
        {
            return Task.Run(() =>
            {
                using (this.Data.Busy())
                {
                    // Data.Project is read on the worker thread at the moment the call runs.
                    return this.JalvoVelService.CreateFolder(this.Data.Project, parentFolder, name);
                }
            });
        }

        public Task DeleteFolder(Interfaces.IRemoteFolder folder)
        {
            return Task.Run(() =>
            {
                using (this.Data.Busy())
                {
                    this.JalvoVelService.DeleteFolder(this.Data.Project, folder);
                }
            });
        }

        public Task DetachFolder(Interfaces.IRemoteFolder folder)
        {
            return Task.Run(() =>
            {
                using (this.Data.Busy())
                {
                    // Only local state changes; no remote call is made.
                    this.LocalFilesService.DetachFolder(folder);
                }
            });
        }

        public Task AttachFolder(Interfaces.IRemoteFolder folder)
        {
            return Task.Run(() =>
            {
                using (this.Data.Busy())
                {
                    // Only records the folder locally; nothing is sent to the remote service.
                    this.LocalFilesService.AttachFolder(folder);
                }
            });
        }

        public Task<IList<Interfaces.IRemoteFolder>> GetAttachedFoldersList()
        {
            return Task.Run(() =>
            {
                using (this.Data.Busy())
                {
                    // The attached folders come from local storage only.
                    return (IList<Interfaces.IRemoteFolder>)this.LocalFilesService.GetAttachedFolders().ToList();
                }
            });
        }

        public Task<IList<Models.IReferenceModelInstance>> GetUnpublishedReferenceModelsList()
        {
            return Task.Run(() =>
            {
                using (this.Data.Busy())
                {
                    // Every reference model instance in the model is passed in, and
                    // LocalFilesService picks out the unpublished ones.
                    var references = this.TeklaStructuresService.GetReferenceModelInstances();
                    return (IList<Models.IReferenceModelInstance>)this.LocalFilesService.GetUnpublishedReferenceModels(references).ToList();
                }
            });
        }

        public Task ZoomToReferenceModel(Interfaces.IRemoteFile file)
        {
            return Task.Run(() =>
            {
                using (this.Data.Busy())
                {
                    var referenceModelId = this.LocalFilesService.GetReferenceModelId(file);
                    // Files without a linked reference model are ignored silently.
                    if (referenceModelId != Guid.Empty)
                    {
                        this.TeklaStructuresService.BringModelToViewInTeklaStructures(referenceModelId);
                    }
                }
            });
        }

        public Task SelectReferenceModel(Interfaces.IRemoteFile file)
        {
            return Task.Run(() =>
            {
                using (this.Data.Busy())
                {
                    var referenceModelId = this.LocalFilesService.GetReferenceModelId(file);
                    // Files without a linked reference model are ignored silently.
                    if (referenceModelId != Guid.Empty)
                    {
                        this.TeklaStructuresService.SelectModelInTeklaStructures(referenceModelId);
                    }
                }
            });
        }

        public Task<bool> RemoveReferenceModel(Interfaces.IRemoteFile file)
        {
            return Task.Run(() =>
            {
                using (Data.Busy())
                {
                    // An unlinked file counts as success, and RemoveReferenceModelId is then
                    // called with Guid.Empty.
                    var result = true;
                    var referenceModelId = this.LocalFilesService.GetReferenceModelId(file);
                    if (referenceModelId != Guid.Empty)
                    {
                        result &= this.TeklaStructuresService.RemoveInstanceFromTeklaStructuresModel(referenceModelId);
                    }

                    // The local link is removed only after the instance was removed from the
                    // model, so a failed removal keeps the link.
                    if (result)
                    {
                        this.LocalFilesService.RemoveReferenceModelId(file, referenceModelId);
                    }

                    return result;
                }
            });
        }

        public Task<bool> InsertReferenceModel(Interfaces.ILocalFileVersion version, string folderName)
        {
            return Task.Run(() =>
            {
                using (Data.Busy())
                {
                    var result = true;
                    var referenceModelId = LocalFilesService.GetReferenceModelId(version.File);
                    // An existing instance is reused by changing its path; if the link is missing
                    // or its instance was deleted, a new instance is inserted.
                    if (referenceModelId != Guid.Empty && this.TeklaStructuresService.GetReferenceModelByGuid(referenceModelId) != null)
                    {
                        result &= TeklaStructuresService.ChangeReferenceModelPath(referenceModelId, version.ContentPath);
                    }
                    else
                    {
                        // A new instance is inserted at the origin with scale 1 and no stored
                        // alignment, unlike DownloadFileVersion.
                        var id = TeklaStructuresService.InsertReferenceModel(new ReferenceModelLocation(0, 0, 0), 1, version.ContentPath, folderName);
                        if (id == Guid.Empty)
                        {
                            result = false;
                        }
                        else
                        {
                            LocalFilesService.SetReferenceModelId(version.File, id);
                        }
                    }

                    return result;
                }
            });
        }

        public Task<IList<bool>> GetReferenceModelInTeklaStructures(IEnumerable<Interfaces.ILocalFileVersion> versions)
        {
            return Task.Run(() =>
            {
                using (this.Data.Busy())
                {
                    // Holds one entry per version, in input order. An entry is true only when the
                    // version is linked, the instance exists, and its hash equals version.Hash;
                    // for example, three versions where only the second matches give [false, true,
                    // false].
                    var result = new List<bool>();
                    foreach (var version in versions)
                    {
                        var referenceModelId = this.LocalFilesService.GetReferenceModelId(version.File);
                        if (referenceModelId != Guid.Empty)
                        {
                            var referenceModelInstance = this.TeklaStructuresService.GetReferenceModelByGuid(referenceModelId);
                            if (referenceModelInstance == null)
                            {
                                result.Add(false);
                            }
                            else
                            {
                                result.Add(version.Hash == referenceModelInstance.Hash);
                            }
                        }
                        else
                        {
                            result.Add(false);
                        }
                    }

                    return (IList<bool>)result;
                }
            });
        }

        public bool GetReferenceModelVersionInTeklaStructures(Interfaces.ILocalFileVersion version)
        {
            var result = false;
            var referenceModelId = this.LocalFilesService.GetReferenceModelId(version.File);
            // An unlinked file returns false without querying the model.
            if (referenceModelId != Guid.Empty)
            {
                result = this.TeklaStructuresService.IsRevisionInTeklaStructures(referenceModelId, version.Hash);
            }
            return result;
        }

        public async Task PullTodos()
        {
            using (this.Data.Busy())
            {
                await this.JalvoVelService.PullTodos(this.Data.Project);
                await todoFeatureAdapter.Refresh();
            }
        }

        public async Task PullAndPushTodos()
        {

            using (this.Data.Busy())
            {
                // Like PullTodos, but it also sends local to-do changes before the refresh.
                await this.JalvoVelService.PullAndPushTodos(this.Data.Project);
                await todoFeatureAdapter.Refresh();
            }
        }

        public Task<Interfaces.IRemoteFolder> GetToDoFileFolder(string folderName)
        {
            return Task.Run(() =>
            {
                using (this.Data.Busy())
                {
                    // Data.Project is read when the background task runs.
                    return this.JalvoVelService.GetToDoFileFolder(this.Data.Project, folderName);
                }
            });
        }

        public bool ExportCheck(Tuple<Interfaces.IRemoteFile, IfcModelCollaboration.Errors> exportResult)
        {
            // A null result comes from a failed upload or a failed settings store, and an uploaded
            // file without an Id also counts as failure. A tuple with a null file (a failed
            // export) passes this check and is judged by its error code.
            if (exportResult == null || (exportResult.Item1 != null && string.IsNullOrEmpty(exportResult.Item1.Id)))
            {
                this.TeklaStructuresService.WriteToMessageBar(this.Host.UI.GetLocalizedText("JalvoVel.GenericErrorMessage"));
                return false;
            }

            var exportErrorCode = exportResult.Item2.ErrorCode;

            if (exportErrorCode != IfcModelCollaboration.ErrorCode.SUCCESS)
            {
                var errorString = "JalvoVel.GenericErrorMessage";
                // Two codes map to their own localization keys; any other code uses its enum name
                // as the key, so the default branch always overwrites the initial key.
                switch (exportErrorCode)
                {
                    case IfcModelCollaboration.ErrorCode.FILTER_MISSING:
                        errorString = "JalvoVel.FilterMissing";
                        break;
                    case IfcModelCollaboration.ErrorCode.STANDARD_FILE_MISSING:
                        errorString = "JalvoVel.StandardFileMissing";
                        break;
                    default:
                        errorString = exportErrorCode.ToString();
                        break;
                }

                string errorInfo = this.Host.UI.GetLocalizedText(errorString);

                // Extra detail is appended, for example "<localized text> : <ErrorInfo>".
                if (!string.IsNullOrEmpty(exportResult.Item2.ErrorInfo))
                {
                    errorInfo += " : " + exportResult.Item2.ErrorInfo;
                }

                // Export errors open a dialog, whereas the generic failure above only writes to
                // the message bar.
                this.Host.UI.ShowMessageDialog(errorInfo);

                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Initializes the logic of the Extension.
        /// </summary>
        internal void InitializeLogic()
        {
            // Data is created before any check, so it exists even on the shutdown paths below.
            Data = new FeatureData();

            if (!TeklaStructuresService.Connected)
            {
                this.Host.UI.ShowMessageDialog(Host.UI.GetLocalizedText("JalvoVel.NoConnectionTS"));
                this.Host.Shutdown();
                return;
            }

            if (TeklaStructuresService.IsModelOpen)
            {
                LocalFilesService.InitializeModelPath(TeklaStructuresService.CurrentModelPath);
                ExportService.InitializeModelPath(TeklaStructuresService.CurrentModelPath);
                // Registers three model events: the first re-runs InitializeProject and blocks on
                // Wait until it finishes, the second shuts the host down, and the third forwards
                // to HandleChangedEvent.
                TeklaStructuresService.RegisterModelEventActions(() =>
                {
                    InitializeProject().Wait();
                }, () =>
                {
                    Host.Shutdown();
                }, () =>
                {
                    HandleChangedEvent();
                });

                return;
            }
            else
            {
                // Without an open model the extension cannot work, so it shows the message and
                // shuts down.
                this.Host.UI.ShowMessageDialog(Host.UI.GetLocalizedText("JalvoVel.FirstOpenModel"));

                Host.Shutdown();
                return;
            }
        }

        private async Task SetProject(Interfaces.IRemoteProject project)
        {
            this.Data.Project = project;

            // The panel is disabled before any change, so it stays disabled while the project is
            // null. For a project it is re-enabled only after the pull.
            await todoFeatureAdapter.SetToDoPanelEnabled(false);

            if (Data.Project != null)
            {
                // The adapter gets the project's local storage by Id. PullTodos enters Data.Busy
                // again inside the caller's busy scope.
                todoFeatureAdapter.SetProject(JalvoVelService.GetLocalStorage(Data.Project.Id));
                await PullTodos();
                await todoFeatureAdapter.SetToDoPanelEnabled(true);
            }
            else
            {
                todoFeatureAdapter.SetProject(null);
                await todoFeatureAdapter.Refresh();
            }
        }

        private async Task InitializeProject()
        {
            // Model paths are set again on every call, because the model-event callback also runs
            // this method.
            LocalFilesService.InitializeModelPath(TeklaStructuresService.CurrentModelPath);
            ExportService.InitializeModelPath(TeklaStructuresService.CurrentModelPath);

            if (Data.UserLoggedIn)
            {
                // A model with no bound project returns early and leaves Data.Project unchanged.
                var projectMetadata = TeklaStructuresService.GetJalvoVelProjectBoundToCurrentModel();
                if (projectMetadata == null)
                {
                    return;
                }
                var projectTuple = await JalvoVelService.GetProject(projectMetadata.Location, projectMetadata.Id);
                var project = projectTuple.Item1;

                if (project == null)
                {
                    // Item2 holds the status code from the service and is compared with the HTTP
                    // codes 403 and 404.
                    if (projectTuple.Item2 == Forbidden)
                    {
                        // The dialog defaults to "JalvoVel.No"; any answer other than Yes ends the
                        // process with exit code -1.
                        var result = this.Host.UI.ShowMessageDialog(Host.UI.GetLocalizedText("JalvoVel.NoPermissionToAttachedProject")
                            + Environment.NewLine + Host.UI.GetLocalizedText("JalvoVel.DetachProjectMessage"), Host.UI.GetLocalizedText("JalvoVel.Name"),
                            null, new string[] { "JalvoVel.Yes", "JalvoVel.No" }
                            , "JalvoVel.No");

                        if (result == "JalvoVel.Yes")
                        {
                            await DetachProject();
                        }
                        else
                        {
                            Environment.Exit(-1);
                        }
                    }
                    else if (projectTuple.Item2 == NotFound)
                    {
                        // A removed project is detached without asking, and the user is only told
                        // about it.
                        this.Host.UI.ShowMessageDialog(Host.UI.GetLocalizedText("JalvoVel.AttachedProjectHasBeenRemoved"), Host.UI.GetLocalizedText("JalvoVel.Name"));
                        await DetachProject();
                    }
                    else
                    {
                        // Any other failure shows a generic message and ends the process.
                        this.Host.UI.ShowMessageDialog(Host.UI.GetLocalizedText("JalvoVel.GenericErrorMessage"), Host.UI.GetLocalizedText("JalvoVel.Name"));
                        Environment.Exit(-1);
                    }

                    return;
                }

                await SetProject(project);
            }
        }

        /// <summary>
        /// This helper and the two below feed CreateExportSettingsDialog.
        /// </summary>
        private IEnumerable<InsertExportReferenceModels.FilterData> GetExportFilters()
        {
            return this.ExportService.GetFilters();
        }
        private IEnumerable<string> GetStandardFileNames()
        {
            return this.TeklaStructuresService.GetStandardFileNames();
        }
        private IfcModelCollaboration.ExportVersionData GetExportVersionData(string name)
        {
            return this.ExportService.GetExportSettings(name);
        }

        /// <summary>
        /// These delegate types give Host.Invoke its typed signatures. HandleChangedEvent passes a
        /// lambda that calls the received delegate with no arguments.
        /// </summary>
        private delegate void JalvoVelAppLogic_HandleChangedEvent();
        private void HandleChangedEvent()
        {
            Host.Invoke((JalvoVelAppLogic_HandleChangedEvent m) => m());
        }

        /// <summary>
        /// Used by Panels_VisibilityChanged, which passes null to clear the to-do info view.
        /// </summary>
        private delegate void ToDoInfoViewModel_SetInfo(List<ToDoInfoViewModel.InfoItem> newItems);
    }
}
