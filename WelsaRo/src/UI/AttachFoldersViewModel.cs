/*
 * Lets the user browse remote folders one level at a time through the feature logic, create or
 * delete folders at the current level, and close the dialog with a folder selection.
 * `currentFolder` marks the level being shown, with null meaning the top level. `parentFolders`
 * records the path taken so far. The `folders` list backs the bound `Folders` source. Every
 * navigation sets `currentFolder` first and then calls the private `OpenFolder`, which reloads and
 * sorts the list asynchronously. Failures go through `TryHandleLicenseCheckException`, and any
 * error it does not handle is logged and shown as a generic message.
 */
namespace WelsaRo.UI
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Fusion;
    using JalvoVel.Client;
    using WelsaRo.Interfaces;

    /// <summary>
    /// Attach folder dialog view model.
    /// </summary>
    internal sealed class AttachFoldersViewModel : WindowViewModel
    {
        /// <summary>
        /// Null stands for the top level. `OpenFolder` compares this field with the folder it
        /// loaded to discard listings that arrive late.
        /// </summary>
        private IRemoteFolder currentFolder;
        private string newFolderName = string.Empty;
        /// <summary>
        /// Mutated in place and followed by `Folders.Refresh()`, because the `ItemsSource` built in
        /// the constructor wraps this same list instance.
        /// </summary>
        private List<IRemoteFolder> folders = new List<IRemoteFolder>();
        /// <summary>
        /// Holds the folder that was open before each descent, and may contain null for the top
        /// level. Example: going top → A → B leaves [null, A]; going up twice pops A, then null.
        /// </summary>
        private Stack<IRemoteFolder> parentFolders = new Stack<IRemoteFolder>();

        /// <summary>
        /// Initializes a new instance of the <see cref="AttachFoldersViewModel"/> class.
        /// </summary>
        /// <param name="featureLogic">The feature logic.</param>
        public AttachFoldersViewModel(IFeatureLogic featureLogic)
        {
            this.FeatureLogic = featureLogic;
            this.Folders = new ItemsSource<IRemoteFolder>(this.folders);
        }

        /// <summary>
        /// Its name matches the published `WelsaRoAppConnectivity_HandleFailedLicenseCheck` method
        /// of `ConnectivityIndicatorViewModel`; `Host.Invoke` is called with this delegate type.
        /// </summary>
        private delegate void WelsaRoAppConnectivity_HandleFailedLicenseCheck();

        /// <summary>
        /// Gets the ribbon logic.
        /// </summary>
        public IFeatureLogic FeatureLogic { get; private set; }

        /// <summary>
        /// Gets the top-level folders.
        /// </summary>
        public ItemsSource<IRemoteFolder> Folders { get; private set; }

        /// <summary>
        /// Gets or sets the new folder name.
        /// </summary>
        public string NewFolderName
        {
            get
            {
                return this.newFolderName;
            }

            set
            {
                this.SetValue(ref this.newFolderName, value, "NewFolderName");
            }
        }

        /// <summary>
        /// Gets the name of the current folder.
        /// </summary>
        public string CurrentFolderName
        {
            get
            {
                // At the top level there is no folder, so the bound name is empty.
                if (this.currentFolder == null)
                {
                    return string.Empty;
                }

                return this.currentFolder.Name;
            }
        }

        /// <summary>
        /// Command handler.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        [CommandHandler]
        public void OpenFolder(object parameter)
        {
            // A direct cast: null passes through to the check below, while a parameter of any
            // other type throws.
            IRemoteFolder newFolder = (IRemoteFolder)parameter;

            if (newFolder != null)
            {
                // The old level is pushed before it is replaced so `GoToParentFolder` can return
                // to it. `currentFolder` must change before the load so the late-listing check
                // accepts this listing and drops earlier ones.
                this.parentFolders.Push(this.currentFolder);
                this.currentFolder = newFolder;
                this.OpenFolder(this.currentFolder);
                // `CurrentFolderName` is computed from `currentFolder`, so its change has to be
                // raised by hand.
                this.RaisePropertyChanged("CurrentFolderName");
            }
        }

        /// <summary>
        /// Command handler.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        [CommandHandler]
        public void GoToParentFolder(object parameter)
        {
            // An empty stack means the dialog is already at the top level, so nothing happens.
            if (this.parentFolders.Any())
            {
                this.currentFolder = this.parentFolders.Pop();
                this.OpenFolder(this.currentFolder);
                this.RaisePropertyChanged("CurrentFolderName");
            }
        }

        /// <summary>
        /// Command handler.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        [CommandHandler]
        public async void CreateFolder(object parameter)
        {
            // Only a string parameter creates a folder, and the folder is created inside the
            // current level.
            if (parameter is string)
            {
                try
                {
                    // The new folder is appended at the end without re-sorting; name order returns
                    // on the next load.
                    this.folders.Add(await this.FeatureLogic.CreateFolder(this.currentFolder, parameter as string));
                    this.Folders.Refresh();
                    // Cleared only after success, so a failed create keeps the typed name.
                    this.NewFolderName = string.Empty;
                }
                catch (Exception exception)
                {
                    // A license error is left to the connectivity handler, with no generic
                    // message.
                    if (this.TryHandleLicenseCheckException(exception).Result)
                    {
                        return;
                    }

                    this.Host.Diagnostics.Error(exception.ToString());
                    this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.GenericErrorMessage"));
                }
            }
        }

        /// <summary>
        /// Command handler.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        [CommandHandler]
        public async void RemoveFolder(object parameter)
        {
            // A non-folder parameter becomes null here and nothing is deleted.
            IRemoteFolder folder = parameter as IRemoteFolder;

            // Deletion goes ahead only when the dialog returns the OK key; the prompt text has the
            // folder name formatted into it.
            if (folder != null &&
                this.Host.UI.ShowMessageDialog(
                    string.Format(
                        this.Host.UI.GetLocalizedText("JalvoVel.DeleteFolder"),
                        folder.Name),
                    this.Host.UI.GetLocalizedText("JalvoVel.Name"),
                    null,
                    new string[] { "JalvoVel.OK", "JalvoVel.Cancel" },
                    null,
                    null) == "JalvoVel.OK")
            {
                try
                {
                    await this.FeatureLogic.DeleteFolder(folder);
                    // The folder is removed locally only after the remote delete has completed.
                    this.folders.Remove(folder);
                    this.Folders.Refresh();
                }
                catch (Exception exception)
                {
                    if (this.TryHandleLicenseCheckException(exception).Result)
                    {
                        return;
                    }

                    this.Host.Diagnostics.Error(exception.ToString());
                    this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.GenericErrorMessage"));
                }
            }
        }

        /// <summary>
        /// Command handler.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        [CommandHandler]
        public void DoneSelectingFolders(object parameter)
        {
            Collection<object> selectedFolders = parameter
                                                        as Collection<object>;

            // A non-empty selection is returned unchanged. An empty one is replaced by a
            // one-element collection holding the current folder, or at the top level the first
            // listed folder, or null if the list is empty. Example: nothing picked while inside A
            // gives {A}.
            object result = (selectedFolders.Count != 0)
                                ? parameter
                                : new Collection<object> { this.currentFolder ?? this.folders.FirstOrDefault() };
            this.Window.Close(result);
        }

        /// <summary>
        /// Command handler for refresh.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        [CommandHandler]
        public void Refresh(object parameter)
        {
            // Reloads the current level without touching the parent stack.
            this.OpenFolder(currentFolder);
        }

        /// <summary>
        /// VM Initialization.
        /// </summary>
        protected override void Initialize()
        {
            // Null requests the top-level listing.
            this.OpenFolder(null);
        }

        /// <summary>
        /// Opens the folder.
        /// </summary>
        /// <param name="folder">The folder.</param>
        private async void OpenFolder(IRemoteFolder folder)
        {
            try
            {
                IList<IRemoteFolder> folderResult = await this.FeatureLogic.GetFoldersList(folder);
                // A listing that arrives after the user moved on to another folder is dropped.
                if (folder != this.currentFolder)
                {
                    return;
                }

                this.Host.Diagnostics.Information(string.Format("AttachFoldersViewModel: OpenFolder: {0} folders received.", folderResult.Count));
                this.folders.Clear();
                // Replaces the whole list with the new listing, sorted by name.
                this.folders.AddRange(folderResult.OrderBy(w => w.Name));
                this.Folders.Refresh();
            }
            catch (Exception exception)
            {
                if (this.TryHandleLicenseCheckException(exception).Result)
                {
                    return;
                }

                this.Host.Diagnostics.Error(exception.ToString());
                this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.GenericErrorMessage"));
            }
        }

        /// <summary>
        /// Tries to trigger license error handling for Exceptions that match license errors.
        /// </summary>
        /// <param name="exception">The exception to handle.</param>
        /// <returns>True if the exception is handled.</returns>
        private async Task<bool> TryHandleLicenseCheckException(Exception exception)
        {
            InvalidServiceOperationException invalidServiceOpertionException = exception as InvalidServiceOperationException;

            // Only this error code counts. Any other exception returns false, so the caller logs
            // it and shows the generic message.
            if (invalidServiceOpertionException != null && invalidServiceOpertionException.ErrorCode == "UNAUTHORIZED_LICENSE")
            {
                // The continuation only returns true, so it does not need the caller's context.
                await this.Host.Invoke<WelsaRoAppConnectivity_HandleFailedLicenseCheck>(
                    p =>
                    {
                        p();
                    }).ConfigureAwait(false);

                return true;
            }

            return false;
        }
    }
}
