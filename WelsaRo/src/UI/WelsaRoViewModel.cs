/*
 * Drives a panel that shows the remote folders of an attached project, the reference model files
 * in each folder with their versions, and the local reference models that are not yet published.
 * UI commands call into FeatureLogic, then rebuild the Folders tree and the unpublished list.
 * UpdateReferenceModelVersionViewModelStatus asks FeatureLogic which versions are present in the
 * open Tekla Structures model and combines the per-version results into one model status. A change
 * to the Project property and the published model-change handler queue refreshes on the WPF
 * dispatcher. Nearly every handler catches all exceptions, sends licence failures to the host
 * through TryHandleLicenseCheckException, and otherwise shows a localized message and logs the
 * exception.
 */
using Fusion;
using Fusion.Extensions;
using IfcModelCollaboration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using WelsaRo.Interfaces;
using WelsaRo.Models;
using WelsaRo.Services;
using JalvoVel.Client;
using Tekla.Structures.Model;
using Brimeto.Identity;

namespace WelsaRo.UI
{
    /// <summary>
    /// Holds only UI state: the folder tree, the selected folder and the unpublished models. Remote
    /// calls and Tekla Structures model work go through FeatureLogic.
    /// </summary>
    internal sealed class WelsaRoViewModel : ViewModel
    {
        #region Properties
        /// <summary>
        /// Set once in the constructor from the desktop service and not updated anywhere else in
        /// this class.
        /// </summary>
        public bool TcdInstalled { get; private set; }
        /// <summary>
        /// One FolderViewModel per attached remote folder. LoadFoldersViewModel clears and refills
        /// it, and LoadFileViewModels appends a folder when no entry with the same Id exists.
        /// </summary>
        public ObservableCollection<FolderViewModel> Folders { get; private set; }
        /// <summary>
        /// Wraps the private unpublishedModels list. The code calls Refresh on this wrapper after
        /// each change to that list, and any new change to the list should do the same.
        /// </summary>
        public ItemsSource<UnpublishedModelViewModel> UnpublishedModels { get; private set; }
        /// <summary>
        /// Has a public setter, but Initialize subscribes to FeatureLogic.Data at that time.
        /// Replacing FeatureLogic later leaves that handler attached to the old Data object.
        /// </summary>
        public IFeatureLogic FeatureLogic { get; set; }
        #endregion

        /// <summary>
        /// Backing field for CurrentFolder. PublishModel reads this field directly, while other
        /// code assigns through the property so that the folder is refreshed.
        /// </summary>
        private FolderViewModel currentFolder;
        /// <summary>
        /// The list instance shared with the UnpublishedModels wrapper. Only RefreshFolder and
        /// PublishModel change it.
        /// </summary>
        private readonly List<UnpublishedModelViewModel> unpublishedModels = new List<UnpublishedModelViewModel>();

        #region Constructor
        /// <summary>
        /// FeatureViewModel constructor
        /// </summary>
        public WelsaRoViewModel(IFeatureLogic featureLogic, IJalvoVelDesktopService tcdService) : base()
        {
            // Folder list
            Folders = new ObservableCollection<FolderViewModel>();
            // The wrapper is built over the same list instance, so later Add, Remove and Clear
            // calls on unpublishedModels are what the wrapper shows after Refresh.
            UnpublishedModels = new ItemsSource<UnpublishedModelViewModel>(unpublishedModels);
            FeatureLogic = featureLogic;

            // Check that JalvoVel for Desktop is installed
            this.TcdInstalled = tcdService.IsTcdInstalled();
        }
        #endregion

        #region FeatureViewModel Methods
        /// <summary>
        /// Current folder
        /// </summary>
        public FolderViewModel CurrentFolder
        {
            get
            {
                return this.currentFolder;
            }
            set
            {
                // The notification uses the literal name "CurrentFolder", so it must be changed if
                // the property is renamed.
                this.SetValue(ref this.currentFolder, value, "CurrentFolder");
                // Runs on every assignment, including reassigning the same folder. Assigning null
                // makes RefreshFolder return at once because of its null check.
                this.RefreshFolder(this.currentFolder);
            }
        }

        /// <summary>
        /// Attach or detach TC project
        /// </summary>
        [CommandHandler(MeasurePerformance = false)]
        public async Task AttachDetachProject(object parameter)
        {
            // One try covers both detach and attach, so both branches share the same error message
            // key.
            try
            {
                // Check if project is attached
                if ((this.FeatureLogic.Data.Project != null))
                {
                    // Show confirm dialog
                    if (this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.DetachProjectMessage"), this.Host.UI.GetLocalizedText("JalvoVel.Name"), null, new[] { "JalvoVel.OK", "JalvoVel.Cancel" }, null, null) == "JalvoVel.OK")
                    {
                        // Detach project
                        if (await this.FeatureLogic.DetachProject())
                        {
                            // The folder list is reloaded from FeatureLogic, which after a detach
                            // has no project. If Data raises PropertyChanged for Project, the
                            // handler from Initialize also queues RefreshProject.
                            this.RefreshFolders();
                        }
                    }
                }
                else
                {
                    // Select project
                    var dialogResult = this.Host.UI.ShowDialog("WelsaRo.AttachProject", null) as Collection<object>;
                    // The dialog result is used only when it is a non-empty Collection<object>,
                    // and only its first element is taken. An element that is not an
                    // IRemoteProject reaches AttachProject as null.
                    if ((dialogResult != null) && (dialogResult.Count > 0))
                    {
                        if (await this.FeatureLogic.AttachProject(dialogResult.First() as IRemoteProject))
                        {
                            this.RefreshFolders();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Blocks on the licence check. True means the host licence handler has already
                // run, so no error dialog is shown.
                if (this.TryHandleLicenseCheckException(ex).Result)
                {
                    return;
                }

                // The message and the log entry are produced for any failure other than a licence
                // failure, in either branch.
                this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.ErrorUpdatingModelTS"));
                this.Host.Diagnostics.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Refresh remote folders
        /// </summary>
        [CommandHandler(MeasurePerformance = false)]
        public async Task Refresh(object parameter)
        {
            this.RefreshFolders();

            // The busy scope is disposed at the end of the using block on every path, including
            // the early return after a licence failure.
            using (FeatureLogic.Data.Busy())
            {
                try
                {
                    await this.FeatureLogic.PullAndPushTodos();
                }
                catch (Exception ex)
                {
                    if (this.TryHandleLicenseCheckException(ex).Result)
                    {
                        return;
                    }

                    this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.GenericErrorMessage"));
                    this.Host.Diagnostics.Error(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Select a new folder to display list of file in the folder view pannel
        /// </summary>
        [CommandHandler(MeasurePerformance = false)]
        public void SelectFolder(object parameter)
        {
            // A parameter that is not a FolderViewModel becomes null, which clears the selection
            // without reloading anything.
            this.CurrentFolder = parameter as FolderViewModel;
        }

        /// <summary>
        /// Attach folders
        /// </summary>
        [CommandHandler(MeasurePerformance = false)]
        public void AttachFolders(object parameter)
        {
            // Folder selection
            var dialogResult = this.Host.UI.ShowDialog("WelsaRo.AttachFolders", null) as Collection<object>;
            // Null when the dialog returns anything other than a Collection<object>, in which case
            // nothing is attached.
            if (dialogResult != null)
            {
                try
                {
                    // Skips remote folders whose Id is already in Folders. For example, picking A
                    // and B while A is shown attaches only B. LoadFileViewModels is async void and
                    // not awaited, so it adds the folder entry and loads files after this loop
                    // moves on, and it handles its own errors.
                    foreach (var folder in dialogResult.OfType<IRemoteFolder>().Where(p => this.Folders.All(pr => pr.Folder.Id != p.Id)))
                    {
                        // Attach folder
                        this.FeatureLogic.AttachFolder(folder);

                        // Adding folder into application
                        this.LoadFileViewModels(folder);
                    }
                }
                catch (Exception ex)
                {
                    // A licence failure stops the loop, so folders later in the selection are not
                    // attached.
                    if (this.TryHandleLicenseCheckException(ex).Result)
                    {
                        return;
                    }

                    this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.ErrorUpdatingModelTS"));
                    this.Host.Diagnostics.Error(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Detach folder
        /// </summary>
        [CommandHandler(MeasurePerformance = false)]
        public void DetachFolder(object parameter)
        {
            // A parameter of another type becomes null, and the method does nothing.
            var folderViewModel = parameter as FolderViewModel;

            // If parameter is nothing, exit
            if (folderViewModel != null)
            {
                // The folder name fills the placeholder in the localized template. Only the OK
                // button key continues.
                if (this.Host.UI.ShowMessageDialog(string.Format(this.Host.UI.GetLocalizedText("JalvoVel.DetachFolder"), folderViewModel.Name), this.Host.UI.GetLocalizedText("JalvoVel.Name"), null, new[] { "JalvoVel.OK", "JalvoVel.Cancel" }, null, null) == "JalvoVel.OK")
                {
                    // The entry is removed from Folders only after DetachFolder returns without
                    // throwing, so a failed detach leaves the folder listed.
                    try
                    {
                        // Detach folder
                        this.FeatureLogic.DetachFolder(folderViewModel.Folder);

                        // Remove folder from view
                        this.Folders.Remove(folderViewModel);
                    }
                    catch (Exception ex)
                    {
                        if (this.TryHandleLicenseCheckException(ex).Result)
                        {
                            return;
                        }

                        this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.ErrorUpdatingModelTS"));
                        this.Host.Diagnostics.Error(ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Delete a reference model
        /// </summary>
        [CommandHandler(MeasurePerformance = false)]
        public void DeleteReferenceModel(object parameter)
        {
            // A parameter of another type becomes null, and the method does nothing.
            var referenceModelViewModel = parameter as ReferenceModelViewModel;

            // If parameter is nothing, exit
            if (referenceModelViewModel != null)
            {
                // The model name fills the placeholder in the localized confirmation text.
                if (this.Host.UI.ShowMessageDialog(string.Format(this.Host.UI.GetLocalizedText("JalvoVel.DeleteModel"), referenceModelViewModel.Name), this.Host.UI.GetLocalizedText("JalvoVel.Name"), null, new[] { "JalvoVel.OK", "JalvoVel.Cancel" }, null, null) == "JalvoVel.OK")
                {
                    // A file with a null or empty Id is not passed to DeleteFile, but its entry is
                    // still removed from the folder view below.
                    try
                    {
                        // Delete model file
                        if (!string.IsNullOrEmpty(referenceModelViewModel.File.Id))
                        {
                            // If this throws, the next statement is skipped and the model stays
                            // listed.
                            this.FeatureLogic.DeleteFile(referenceModelViewModel.File);
                        }

                        // Remove model
                        referenceModelViewModel.FolderViewModel.Remove(referenceModelViewModel);
                    }
                    catch (Exception ex)
                    {
                        // Both the licence path and the error path leave the view entry in place.
                        if (this.TryHandleLicenseCheckException(ex).Result)
                        {
                            return;
                        }

                        this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.GenericErrorMessage"));
                        this.Host.Diagnostics.Error(ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Handle sync reference model files actions (Insert, Update, Download)
        /// </summary>
        [CommandHandler(MeasurePerformance = false)]
        public async void SyncReferenceModelVersion(object parameter)
        {
            // Also reached from SyncReferenceModel with the first version of a model. A parameter
            // of another type ends the method without a status update.
            var versionViewModel = parameter as ReferenceModelVersionViewModel;
            if (versionViewModel == null)
            {
                return;
            }

            // Select action depending on file state
            switch (versionViewModel.Status)
            {
                // New version available
                case ReferenceModelVersionStatus.ReadyForUpload:
                    // The local file at Path is uploaded as a new version of the existing remote
                    // file, in the folder that owns the model.
                    try
                    {
                        // A synchronous call, so the UI thread waits for the upload to finish.
                        var newVersion = this.FeatureLogic.UploadFileVersion(
                            versionViewModel.Path,
                            versionViewModel.FileVersion.File,
                            versionViewModel.Model.FolderViewModel.Folder);

                        // The view model of the pending version is replaced by one built from the
                        // version the upload returned.
                        var model = versionViewModel.Model;
                        var newViewModel = new ReferenceModelVersionViewModel(model, newVersion);

                        // The pending entry is removed wherever it sits, and the uploaded one goes
                        // to index 0. For example, [v2, pending] becomes [uploaded, v2].
                        // SyncReferenceModel and the status roll-up both read the first entry.
                        model.Versions.Remove(versionViewModel);
                        model.Versions.Insert(0, newViewModel);
                    }
                    catch (Exception ex)
                    {
                        // Break, not return, so the status update after the switch still runs.
                        if (this.TryHandleLicenseCheckException(ex).Result)
                        {
                            break;
                        }

                        // Handle Timeout exception
                        if (ex.InnerException != null
                            && ex.InnerException is TaskCanceledException)
                        {
                            // A TaskCanceledException carried as the inner exception ends this
                            // branch with no dialog and no log entry.
                            break;
                        }

                        // Attached project has been modified by another user
                        if (!ex.Message.Contains("Error executing request"))
                        {
                            // Messages that contain "Error executing request" get no dialog but
                            // are still logged on the next line.
                            this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.GenericErrorMessage"));
                        }

                        // Every exception that reaches this line is logged, whether or not a
                        // dialog was shown.
                        this.Host.Diagnostics.Error(ex.ToString());
                    }

                    break;

                // Need to download file
                case ReferenceModelVersionStatus.ReadyForDownload:
                    // Downloads this version, passing the owning folder's name as the second
                    // argument.
                    try
                    {
                        // Download
                        if (!this.FeatureLogic.DownloadFileVersion(versionViewModel.FileVersion, versionViewModel.Model.FolderViewModel.Name))
                        {
                            // A false result from the download shows an error but writes nothing
                            // to the log.
                            this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.ErrorUpdatingModelTS"));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Break, so the version statuses are recomputed after the switch.
                        if (this.TryHandleLicenseCheckException(ex).Result)
                        {
                            break;
                        }

                        // Handle Timeout exception
                        if (ex.InnerException != null
                            && ex.InnerException is TaskCanceledException)
                        {
                            // A cancelled inner task is dropped silently, as in the upload branch.
                            break;
                        }

                        // Attached project has been modified by another user
                        if (!ex.Message.Contains("Error executing request"))
                        {
                            this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.GenericErrorMessage"));
                        }

                        this.Host.Diagnostics.Error(ex.ToString());
                    }

                    break;

                // Default
                default:
                    {
                        // Handles every status except ReadyForUpload and ReadyForDownload,
                        // including Unknown. This is the only branch that awaits.
                        try
                        {
                            // Insert
                            if (!await this.FeatureLogic.InsertReferenceModel(
                                versionViewModel.FileVersion,
                                versionViewModel.Model.FolderViewModel.Name))
                            {
                                // A false result shows an error but is not logged.
                                this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.ErrorUpdatingModelTS"));
                            }
                        }
                        catch (Exception ex)
                        {
                            if (this.TryHandleLicenseCheckException(ex).Result)
                            {
                                // Unlike the other two branches, a handled licence failure here
                                // returns, so the status update below is skipped.
                                return;
                            }

                            // All other failures show the same message whatever the exception
                            // type.
                            this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.ErrorUpdatingModelTS"));
                            this.Host.Diagnostics.Error(ex.ToString());
                        }

                        break;
                    }
            }

            // Recomputes the status of every version of the model. It is async void and not
            // awaited, so the method returns before the new statuses are set.
            this.UpdateReferenceModelVersionViewModelStatus(versionViewModel.Model);
        }

        /// <summary>
        /// Publish new model
        /// </summary>
        [CommandHandler(MeasurePerformance = false)]
        public void PublishModel(object parameter)
        {
            // A parameter of another type ends the method.
            var model = parameter as UnpublishedModelViewModel;
            if (model == null)
            {
                return;
            }

            try
            {
                // Uploads the local file into the selected folder, passing the model's Guid as the
                // last argument. The returned version carries the remote file that is used to
                // build the view model.
                var newVersion = this.FeatureLogic.UploadFile(model.Path, model.Name, this.currentFolder.Folder, model.Id);

                // Create Viewmodel
                var newViewModel = new ReferenceModelViewModel(this.CurrentFolder, newVersion.File);
                // Builds a new model entry for the uploaded file, holding a single version.
                var newVersionViewModel = new ReferenceModelVersionViewModel(newViewModel, newVersion);
                // A provisional status that the update at the end of this block overwrites.
                newVersionViewModel.Status = ReferenceModelVersionStatus.InTeklaStructures;
                newViewModel.Versions.Add(newVersionViewModel);
                // The entry is added to the selected folder, which is the folder that received the
                // upload.
                this.CurrentFolder.Add(newViewModel);
                // Publishing removes the model from the unpublished list, and the Refresh call
                // makes the wrapper show that change.
                this.unpublishedModels.Remove(model);
                this.UnpublishedModels.Refresh();
                // Not awaited, so the real status appears after this method returns.
                this.UpdateReferenceModelVersionViewModelStatus(newViewModel);
            }
            catch (Exception ex)
            {
                // Handled licence failures end the method with nothing further shown.
                if (this.TryHandleLicenseCheckException(ex).Result)
                {
                    return;
                }

                // Handle Timeout exception
                if (ex.InnerException != null
                    && ex.InnerException is TaskCanceledException)
                {
                    // A cancelled inner task ends the method with no dialog and no log entry.
                    return;
                }

                // Attached project has been modified by another user
                if (!ex.Message.Contains("Error executing request"))
                {
                    // Messages that contain "Error executing request" are only logged.
                    this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.GenericErrorMessage"));
                }

                // Logged whether or not a dialog was shown.
                this.Host.Diagnostics.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Select reference model
        /// </summary>
        [CommandHandler(MeasurePerformance = false)]
        public void SelectModel(object parameter)
        {
            // A direct cast, so the parameter must be a ReferenceModelViewModel or null. A null
            // goes to the check below, and any other type throws before the try.
            var viewModel = (ReferenceModelViewModel)parameter;

            if (viewModel != null)
            {
                try
                {
                    // Passes the remote file so that FeatureLogic can select the matching
                    // reference model.
                    this.FeatureLogic.SelectReferenceModel(viewModel.File);
                }
                catch (Exception e)
                {
                    if (this.TryHandleLicenseCheckException(e).Result)
                    {
                        return;
                    }

                    this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.ErrorUpdatingModelTS"));
                    this.Host.Diagnostics.Error(e.ToString());
                }
            }
        }

        /// <summary>
        /// Zoom to reference model
        /// </summary>
        [CommandHandler(MeasurePerformance = false)]
        public void ZoomToModel(object parameter)
        {
            // The same cast rule as SelectModel applies: a ReferenceModelViewModel or null.
            var viewModel = (ReferenceModelViewModel)parameter;

            if (viewModel != null)
            {
                try
                {
                    // Passes the remote file so that FeatureLogic can zoom to the matching
                    // reference model.
                    this.FeatureLogic.ZoomToReferenceModel(viewModel.File);
                }
                catch (Exception e)
                {
                    if (this.TryHandleLicenseCheckException(e).Result)
                    {
                        return;
                    }

                    this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.ErrorUpdatingModelTS"));
                    this.Host.Diagnostics.Error(e.ToString());
                }
            }
        }

        /// <summary>
        /// Export model
        /// </summary>
        [CommandHandler(MeasurePerformance = false)]
        public void Export(object parameter)
        {
            // A parameter of another type becomes null, and no dialog opens.
            var folderViewModel = parameter as FolderViewModel;

            if (folderViewModel != null)
            {
                // Read before the dialog opens so the export target is fixed to this folder.
                var remoteFolder = folderViewModel.Folder;
                // ExistingFilesNames is a deferred LINQ query, evaluated when the dialog reads it.
                // Each name loses its extension, so "Frame.ifc" becomes "Frame".
                var exportDialogParameters = new ExportSettingsDialogParameters()
                {
                    ExistingFilesNames = folderViewModel.ReferenceModels.Select(r => Path.GetFileNameWithoutExtension(r.Name)),
                };

                // Show export settings dialog
                var exportVersionData = this.Host.UI.ShowDialog("WelsaRo.ExportSettingsDialog", exportDialogParameters) as ExportVersionData;

                // Null when the dialog is cancelled or returns another type, and then nothing is
                // exported.
                if (exportVersionData != null)
                {
                    try
                    {
                        // Assigned inside the progress callback and read after ShowProgressDialog
                        // returns.
                        Tuple<IRemoteFile, Errors> exportResult = null;
                        // The callback blocks on the Export task with Result, so the export runs
                        // to completion inside the progress dialog.
                        this.Host.UI.ShowProgressDialog((Progress progress) =>
                        {
                            exportResult = this.FeatureLogic.Export(remoteFolder, exportVersionData, string.Empty, progress, false, true).Result;
                        });

                        // ExportCheck decides from the result whether the folder is reloaded.
                        if (this.FeatureLogic.ExportCheck(exportResult))
                        {
                            this.RefreshFolder(folderViewModel);
                        }
                    }
                    catch (Exception e)
                    {
                        // Shares the licence, timeout and message filtering used by the upload
                        // handlers.
                        this.HandleExceptions(e);
                    }
                }
            }
        }

        /// <summary>
        /// Export Version
        /// </summary>
        [CommandHandler(MeasurePerformance = false)]
        public void ExportVersion(object parameter)
        {
            // A parameter of another type becomes null, and no dialog opens.
            var referenceModelViewModel = parameter as ReferenceModelViewModel;

            if (referenceModelViewModel != null)
            {
                // The export goes into the folder that holds this model.
                var remoteFolder = referenceModelViewModel.FolderViewModel.Folder;
                // The dialog is pre-filled with the current file name without its extension, so
                // "Beam.ifc" becomes "Beam".
                var name = Path.GetFileNameWithoutExtension(referenceModelViewModel.File.Name);
                var exportDialogParameters = new ExportSettingsDialogParameters() { Name = name }; 

                // Show export settings dialog
                var exportVersionData = this.Host.UI.ShowDialog("WelsaRo.ExportSettingsDialog", exportDialogParameters) as ExportVersionData;

                // Null when the dialog is cancelled or returns another type.
                if (exportVersionData != null)
                {
                    try
                    {
                        Tuple<IRemoteFile, Errors> exportResult = null;
                        this.Host.UI.ShowProgressDialog((Progress progress) =>
                        {
                            // The same Export call and arguments as the folder export, but with
                            // this model's folder and the chosen settings.
                            exportResult = this.FeatureLogic.Export(remoteFolder, exportVersionData, string.Empty, progress, false, true).Result;
                        });

                        if (this.FeatureLogic.ExportCheck(exportResult))
                        {
                            // Reloads only the model's own folder when ExportCheck accepts the
                            // result.
                            RefreshFolder(referenceModelViewModel.FolderViewModel);
                        }
                    }
                    catch (Exception e)
                    {
                        // The same exception filtering as the folder export.
                        this.HandleExceptions(e);
                    }
                }
            }
        }

        /// <summary>
        /// Refresh folder
        /// </summary>
        [CommandHandler(MeasurePerformance = false)]
        public async void RefreshFolder(object parameter)
        {
            // Called by the command binding, by the CurrentFolder setter and by
            // RefreshCurrentFolder. It is async void, so callers do not wait for it.
            var folderViewModel = parameter as FolderViewModel;

            if (folderViewModel != null)
            {
                // The folder's models are emptied first. LoadFileViewModels below rebuilds them,
                // so no stale entries survive a reload.
                folderViewModel.Clear();

                try
                {
                    // Unpublished models
                    this.unpublishedModels.Clear();
                    // The unpublished list does not depend on the folder and is rebuilt on every
                    // folder refresh.
                    var referenceModelInstances = await this.FeatureLogic.GetUnpublishedReferenceModelsList();
                    foreach (var referenceModelInstance in referenceModelInstances)
                    {
                        // Only instances with both a non-empty Guid and a path become publishable
                        // entries. PublishModel later sends that Guid and path to UploadFile.
                        if (referenceModelInstance.Guid != Guid.Empty && !string.IsNullOrEmpty(referenceModelInstance.Path))
                        {
                            // The file name becomes the entry's Name, which PublishModel sends as
                            // the remote file name.
                            this.unpublishedModels.Add(new UnpublishedModelViewModel(referenceModelInstance.Guid, referenceModelInstance.Path, referenceModelInstance.FileName));
                        }
                    }

                    // Refresh GUI collection
                    this.UnpublishedModels.Refresh();

                    // Files info
                    this.LoadFileViewModels(folderViewModel.Folder);

                    // Push todos
                    await this.FeatureLogic.PullAndPushTodos();
                }
                catch (Exception ex)
                {
                    if (this.TryHandleLicenseCheckException(ex).Result)
                    {
                        return;
                    }

                    // Any other failure shows the update error and is logged.
                    this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.ErrorUpdatingModelTS"));
                    this.Host.Diagnostics.Error(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Sync reference model
        /// </summary>
        [CommandHandler(MeasurePerformance = false)]
        public void SyncReferenceModel(object parameter)
        {
            // A parameter of another type ends the method.
            var model = parameter as ReferenceModelViewModel;
            if (model == null)
            {
                return;
            }

            // Versions must not be empty, because First throws otherwise. The entry at index 0 is
            // where an upload places the newly returned version.
            var version = model.Versions.First();
            // Passes the version view model as a plain object, as the command binding would.
            this.SyncReferenceModelVersion(version);
        }
        #endregion

        /// <summary>
        /// A host-published method. When a folder is selected, it compares the reference models in
        /// the open Tekla Structures model with the listed models and queues a folder refresh when
        /// one has gone.
        /// </summary>
        [PublishedMethod]
        public void JalvoVelAppLogic_HandleChangedEvent()
        {
            if (this.CurrentFolder == null)
            {
                return;
            }

            // Read before the ReferenceModels null check, so the model is queried even when the
            // method then returns.
            var actualModels = this.GetReferenceModels();

            if (this.CurrentFolder.ReferenceModels == null)
            {
                return;
            }

            // Only models with ReadyForDownloadVersion, ReadyForUploadVersion or Latest are
            // checked. Other statuses, such as ReadyForDownload, are skipped.
            this.CurrentFolder.ReferenceModels.ForEach(m =>
            {
                switch (m.Status)
                {
                    case ReferenceModelStatus.ReadyForDownloadVersion:
                    case ReferenceModelStatus.ReadyForUploadVersion:
                    case ReferenceModelStatus.Latest:
                        // Matches by file name only, with a case-sensitive comparison. A reference
                        // model file "C:\\m\\Frame.ifc" matches the remote name "Frame.ifc", but
                        // not "frame.ifc".
                        if (actualModels.FindAll(model => Path.GetFileName(model.Filename) == m.File.Name).Count() == 0)
                        {
                            // Queues a refresh on the dispatcher. Each model without a match
                            // queues its own refresh, so several can run one after another.
                            App.Current.Dispatcher.InvokeAsync(this.RefreshCurrentFolder);
                        }
                        else
                        {
                            if (m.Versions == null)
                            {
                                // Returns only from this model's lambda, so the remaining models
                                // are still checked.
                                return;
                            }

                            m.Versions.ForEach(v =>
                            {
                                switch (v.Status)
                                {
                                    case ReferenceModelVersionStatus.InTeklaStructures:
                                    case ReferenceModelVersionStatus.NotInTeklaStructures:
                                        // Only versions already marked InTeklaStructures or
                                        // NotInTeklaStructures are checked again.
                                        if (this.FeatureLogic.GetReferenceModelVersionInTeklaStructures(v.FileVersion) == false)
                                        {
                                            // One refresh is queued for each version that the
                                            // check reports as false.
                                            App.Current.Dispatcher.InvokeAsync(this.RefreshCurrentFolder);
                                        }

                                        break;
                                }
                            });
                        }

                        break;
                }
            });
        }

        /// <summary>
        /// Subscribes once to the shared Data object. The handler is a lambda, so it cannot be
        /// unsubscribed later.
        /// </summary>
        protected override void Initialize()
        {
            this.FeatureLogic.Data.PropertyChanged += (s, e) =>
            {
                // The property name is matched as a literal string.
                if (e.PropertyName == "Project")
                {
                    // Runs RefreshProject on the application dispatcher, so Folders is changed on
                    // the UI thread whichever thread raised the event.
                    App.Current.Dispatcher.InvokeAsync(this.RefreshProject);
                }
            };
        }

        /// <summary>
        /// Applies, in order: the licence check, the silent drop of a cancelled inner task, the
        /// suppression of messages containing "Error executing request", and logging.
        /// </summary>
        private void HandleExceptions(Exception exception)
        {
            // Returns after the host licence handler has run.
            if (this.TryHandleLicenseCheckException(exception).Result)
            {
                return;
            }

            // Handle Timeout exception
            if (exception.InnerException != null
                    && exception.InnerException is TaskCanceledException)
            {
                // A cancelled inner task produces neither a dialog nor a log entry.
                return;
            }

            // Attached project has been modified by another user
            if (!exception.Message.Contains("Error executing request"))
            {
                // Other messages show the generic error before the exception is logged.
                this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.GenericErrorMessage"));
            }

            this.Host.Diagnostics.Error(exception.ToString());
        }

        /// <summary>
        /// Folders are loaded only when the user is logged in and a project is attached. Otherwise
        /// the tree and the selection are cleared.
        /// </summary>
        private void RefreshProject()
        {
            if (this.FeatureLogic.Data.UserLoggedIn && this.FeatureLogic.Data.Project != null)
            {
                this.RefreshFolders();
            }
            else
            {
                // Clearing Folders does not change the selection, so the next line resets it as
                // well.
                this.Folders.Clear();
                // Assigning null runs RefreshFolder with null, which returns without doing
                // anything.
                this.CurrentFolder = null;
            }
        }

        /// <summary>
        /// async void, so callers do not wait for the load, and any exception is not caught here.
        /// </summary>
        private async void RefreshFolders()
        {
            // The list of folders attached to the current project.
            var folders = await this.FeatureLogic.GetAttachedFoldersList();
            // Replaces every FolderViewModel. CurrentFolder is not reassigned here.
            this.LoadFoldersViewModel(folders);
        }

        /// <summary>
        /// A parameterless wrapper so the dispatcher can run it as an action.
        /// </summary>
        private void RefreshCurrentFolder()
        {
            // Uses the folder selected when the queued call runs, not when it was queued.
            RefreshFolder(CurrentFolder);
        }

        /// <summary>
        /// async void, so callers continue before the statuses change. Errors are handled inside.
        /// </summary>
        private async void UpdateReferenceModelVersionViewModelStatus(ReferenceModelViewModel viewModel)
        {
            try
            {
                // Passes a deferred query over Versions, one FileVersion per entry, and gets back
                // one presence flag per version.
                var inTeklaStructures = await this.FeatureLogic.GetReferenceModelInTeklaStructures(viewModel.Versions.Select(v => v.FileVersion));

                var i = 0;
                foreach (var version in viewModel.Versions)
                {
                    // inTeklaStructures is read by position, so the result must come back in the same
                    // order as the versions passed in, one flag per version. If it returns fewer
                    // flags than there are versions, this indexing throws and the catch below
                    // reports it.
                    if (inTeklaStructures[i])
                    {
                        // A version present in the model that is also a new local version has
                        // changes waiting to upload.
                        if (version.FileVersion.IsNewVersion)
                        {
                            // A version in this state is uploaded by the next sync.
                            version.Status = ReferenceModelVersionStatus.ReadyForUpload;
                        }
                        else
                        {
                            // A version present in the model with no pending changes.
                            version.Status = ReferenceModelVersionStatus.InTeklaStructures;
                        }
                    }
                    else
                    {
                        // Not present, but a local copy exists and the second check finds it,
                        // which means it can be inserted without downloading. Otherwise it must be
                        // downloaded.
                        if (version.FileVersion.CopyExists && this.FeatureLogic.GetReferenceModelVersionInTeklaStructures(version.FileVersion))
                        {
                            // The file is available locally but is not inserted.
                            version.Status = ReferenceModelVersionStatus.NotInTeklaStructures;
                        }
                        else
                        {
                            // The version needs a download before it can be used.
                            version.Status = ReferenceModelVersionStatus.ReadyForDownload;
                        }
                    }

                    i++;
                }

                // If every version needs a download, so does the model. For example,
                // [ReadyForDownload, ReadyForDownload] gives ReadyForDownload. An empty Versions
                // list also passes All and returns here, before First would throw.
                if (viewModel.Versions.All(v => v.Status == ReferenceModelVersionStatus.ReadyForDownload))
                {
                    viewModel.Status = ReferenceModelStatus.ReadyForDownload;
                    return;
                }

                // Otherwise the first version decides. For example, [ReadyForDownload,
                // InTeklaStructures] gives ReadyForDownloadVersion, and [InTeklaStructures,
                // ReadyForDownload] gives Latest.
                switch (viewModel.Versions.First().Status)
                {
                    case ReferenceModelVersionStatus.ReadyForDownload:
                        viewModel.Status = ReferenceModelStatus.ReadyForDownloadVersion;
                        break;

                    case ReferenceModelVersionStatus.ReadyForUpload:
                        viewModel.Status = ReferenceModelStatus.ReadyForUploadVersion;
                        break;

                    case ReferenceModelVersionStatus.InTeklaStructures:
                    case ReferenceModelVersionStatus.NotInTeklaStructures:
                        viewModel.Status = ReferenceModelStatus.Latest;
                        break;

                    // Unknown leaves the model status unchanged.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Returns after the host licence handler has run.
                if (this.TryHandleLicenseCheckException(ex).Result)
                {
                    return;
                }

                // Covers failures from the presence query as well as indexing past the end of the
                // returned flags.
                this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.ErrorUpdatingModelTS"));
                this.Host.Diagnostics.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Always rebuilds the tree from scratch, so the previous FolderViewModel instances are
        /// dropped.
        /// </summary>
        private void LoadFoldersViewModel(IEnumerable<IRemoteFolder> folders)
        {
            this.Folders.Clear();

            // A null list leaves the tree empty.
            if (folders == null)
            {
                return;
            }

            try
            {
                // Fill tree view
                foreach (var folder in folders)
                {
                    // Only the folder entries are created here. Their files load when a folder is
                    // refreshed.
                    this.Folders.Add(new FolderViewModel(folder));
                }
            }
            catch (Exception ex)
            {
                // A licence failure keeps the folders added before the exception.
                if (TryHandleLicenseCheckException(ex).Result)
                {
                    return;
                }

                this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.GenericErrorMessage"));
                this.Host.Diagnostics.Error(ex.ToString());
            }
        }

        /// <summary>
        /// async void and not awaited by its callers. It adds the folder entry if needed, then
        /// fills its models and versions.
        /// </summary>
        private async void LoadFileViewModels(IRemoteFolder folder)
        {
            if (folder == null)
            {
                return;
            }

            try
            {
                // SingleOrDefault allows at most one entry per Id. Two entries would throw, and
                // the catch below would report it.
                var folderViewModel = this.Folders.SingleOrDefault(w => w.Folder.Id == folder.Id);

                // Check if folder exist
                if (folderViewModel == null)
                {
                    // A missing folder is added here, which is how AttachFolders puts new folders
                    // into the tree.
                    folderViewModel = new FolderViewModel(folder);
                    this.Folders.Add(folderViewModel);
                }

                // File list
                var files = await this.FeatureLogic.GetFilesList(folder);
                // Each file costs one further remote call for its versions.
                foreach (var file in files)
                {
                    // Reuses an existing model entry with the same file Id, so repeated loads do
                    // not duplicate models.
                    var referenceModelViewModel = folderViewModel.ReferenceModels.SingleOrDefault(m => m.File.Id == file.Id);

                    // Check if model exist
                    if (referenceModelViewModel == null)
                    {
                        // A new entry is created and added when no model has this file Id.
                        referenceModelViewModel = new ReferenceModelViewModel(folderViewModel, file);
                        folderViewModel.Add(referenceModelViewModel);
                    }

                    // The list of versions for this file.
                    var fileVersions = await this.FeatureLogic.GetFileVersionsList(file);
                    foreach (var fileVersion in fileVersions)
                    {
                        // Only a non-new entry with the same version number is reused. For
                        // example, a listed v2 matches an incoming v2.
                        var versionViewModel = referenceModelViewModel.Versions.SingleOrDefault(v => v.FileVersion.File.Version == fileVersion.File.Version && !v.FileVersion.IsNewVersion);
                        // A new local version is always added as a fresh entry, even when one with
                        // the same number is already listed.
                        if (versionViewModel == null || fileVersion.IsNewVersion)
                        {
                            versionViewModel = new ReferenceModelVersionViewModel(referenceModelViewModel, fileVersion);
                            // Marked Unknown until the status update below replaces it.
                            versionViewModel.Status = ReferenceModelVersionStatus.Unknown;
                            referenceModelViewModel.Versions.Add(versionViewModel);
                        }
                    }

                    // Not awaited, so the statuses of different files are computed concurrently
                    // with the rest of this loop.
                    this.UpdateReferenceModelVersionViewModelStatus(referenceModelViewModel);
                }
            }
            catch (Exception ex)
            {
                // Returns after the host licence handler has run.
                if (this.TryHandleLicenseCheckException(ex).Result)
                {
                    return;
                }

                // Any other failure shows the generic error and is logged.
                this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.GenericErrorMessage"));
                this.Host.Diagnostics.Error(ex.ToString());
            }
        }

        private List<ReferenceModel> GetReferenceModels()
        {
            // Creates a handle on the model currently open in Tekla Structures through its Open
            // API.
            var teklaStructuresModel = new Model();
            var referenceModelList = new List<ReferenceModel>();
            // Collects every object of the reference model type in that model.
            var objects = teklaStructuresModel.GetModelObjectSelector().GetAllObjectsWithType(ModelObject.ModelObjectEnum.REFERENCE_MODEL);
            foreach (var referenceModel in objects)
            {
                // Each object is cast with as before it is added to the list.
                referenceModelList.Add(referenceModel as ReferenceModel);
            }

            return referenceModelList;
        }

        /// <summary>
        /// Returns true and runs the host's failed-licence handler for an UNAUTHORIZED_LICENSE
        /// service error or a licence-check exception. Any other exception returns false, and the
        /// caller reports it. Callers block on the result on the UI thread, so the awaits do not
        /// resume on it.
        /// </summary>
        private async Task<bool> TryHandleLicenseCheckException(Exception exception)
        {
            // An InvalidServiceOperationException counts as a licence failure only when its error
            // code is exactly UNAUTHORIZED_LICENSE.
            if (exception is InvalidServiceOperationException invalidOperationException &&
                invalidOperationException.ErrorCode == "UNAUTHORIZED_LICENSE")
            {
                // Calls the host-published handler whose signature matches the delegate declared
                // at the end of this class.
                await this.Host.Invoke<WelsaRoAppConnectivity_HandleFailedLicenseCheck>(m => m()).ConfigureAwait(false);

                // Tells the caller to stop without showing its own error.
                return true;
            }
            else if (exception is JalvoVelLicenceCheckException)
            {
                // The same host handler runs for this exception type.
                await this.Host.Invoke<WelsaRoAppConnectivity_HandleFailedLicenseCheck>(m => m()).ConfigureAwait(false);

                return true;
            }

            // Any other exception is left to the caller.
            return false;
        }

        /// <summary>
        /// Used only as the type argument to Host.Invoke. It has no instances in this class.
        /// </summary>
        private delegate void WelsaRoAppConnectivity_HandleFailedLicenseCheck();
    }
}
