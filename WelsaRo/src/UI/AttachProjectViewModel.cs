using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Fusion;
using JalvoVel.Client;
using WelsaRo.Interfaces;
using WelsaRo.Services;

namespace WelsaRo.UI
{
    /// <summary>
    /// Attach project dialog view model.
    /// </summary>
    internal sealed class AttachProjectViewModel : WindowViewModel
    {
        private string selectedRegion;
        private IRemoteProject remoteProject;
        /// <summary>
        /// Backing lists for Projects and Regions. Refresh must follow each change so the views
        /// update.
        /// </summary>
        private readonly List<IRemoteProject> projects = new List<IRemoteProject>();
        private readonly List<string> regions = new List<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="AttachProjectViewModel"/> class.
        /// </summary>
        /// <param name="featureLogic">The feature logic.</param>
        public AttachProjectViewModel(IFeatureLogic featureLogic)
        {
            this.FeatureLogic = featureLogic;
            this.Projects = new ItemsSource<IRemoteProject>(this.projects);
            this.Regions = new ItemsSource<string>(this.regions);
        }

        private delegate void WelsaRoAppConnectivity_HandleFailedLicenseCheck();

        /// <summary>
        /// Gets the ribbon logic.
        /// </summary>
        public IFeatureLogic FeatureLogic { get; private set; }

        /// <summary>
        /// Gets the projects.
        /// </summary>
        public ItemsSource<IRemoteProject> Projects { get; private set; }

        /// <summary>
        /// Gets the regions.
        /// </summary>
        public ItemsSource<string> Regions { get; private set; }

        /// <summary>
        /// Gets or sets the selected region.
        /// </summary>
        public string SelectedRegion
        {
            get
            {
                return this.selectedRegion;
            }

            set
            {
                // The field changes before the projects are loaded, and no change notification is
                // raised here; a listing of a region no longer selected is dropped when it arrives.
                if (value != this.selectedRegion)
                {
                    this.selectedRegion = value;
                    this.RefreshProjects(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected project.
        /// </summary>
        public IRemoteProject SelectedProject
        {
            get
            {
                return this.remoteProject;
            }
            
            set
            {
                if (value != this.remoteProject)
                {
                    this.remoteProject = value;
                    this.RaisePropertyChanged("SelectedProject");
                }
            }
        }

        /// <summary>
        /// Command handler for refresh.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        [CommandHandler]
        public void Refresh(object parameter)
        {
            this.RefreshProjects(this.SelectedRegion);
        }

        /// <summary>
        /// Command handler for done selecting project.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        [CommandHandler]
        public void DoneSelectingProject(object parameter)
        {
            Collection<object> selectedItems = parameter as Collection<object>;

            // An empty selection keeps the dialog open and shows a message instead of closing.
            if (selectedItems.Count == 0)
            {
                this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.NoProjectSelected"));
            }
            else
            {
                this.Window.Close(parameter);
            }
        }

        /// <summary>
        /// Initialize.
        /// </summary>
        protected override void Initialize()
        {
            this.RefreshRegions();
        }

        /// <summary>
        /// Refresh regions.
        /// </summary>
        private async void RefreshRegions()
        {
            try
            {
                IList<string> regionsResult = await this.FeatureLogic.GetRegionsList();
                this.regions.Clear();
                this.regions.AddRange(regionsResult);

                // With no regions there is nothing to choose, so the dialog closes without a
                // result.
                if (this.regions.Count > 0)
                {
                    this.Regions.Refresh();
                }
                else
                {
                    this.Window.Close();
                }
            }
            catch (Exception exception)
            {
                if (this.TryHandleLicenseCheckException(exception).Result)
                {
                    return;
                }

                this.Host.Diagnostics.Error(exception.ToString());
                this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.GenericErrorMessage"));
                // Any other failure closes the dialog after the message, since no region list
                // exists.
                this.Window.Close();
            }
        }

        /// <summary>
        /// Refresh projects.
        /// </summary>
        /// <param name="location">The location.</param>
        private async void RefreshProjects(string location)
        {
            try
            {
                IList<IRemoteProject> projectsResult = await this.FeatureLogic.GetProjectsList(location);
                if (location != this.selectedRegion)
                {
                    return;
                }

                this.projects.Clear();
                this.projects.AddRange(projectsResult.OrderBy(w => w.Name));

                // With exactly one project it is preselected, so the user only confirms.
                if (this.projects.Count == 1)
                {
                    this.SelectedProject = this.projects.First();
                }

                this.Projects.Refresh();
            }
            catch (Exception exception)
            {
                if (this.TryHandleLicenseCheckException(exception).Result)
                {
                    return;
                }

                // Failures here are only logged, so the project list keeps its previous contents.
                this.Host.Diagnostics.Error(exception.ToString());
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

            if (invalidServiceOpertionException != null && invalidServiceOpertionException.ErrorCode == "UNAUTHORIZED_LICENSE")
            {
                await this.Host.Invoke<WelsaRoAppConnectivity_HandleFailedLicenseCheck>(
                    p =>
                    {
                        p();
                    }).ConfigureAwait(false);

                return true;
            }

            // A licence failure reported locally by the client is handled the same way as the
            // service error code.
            if (exception is JalvoVelLicenceCheckException)
            {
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
