/*
 * Declares the feature's theme and per-culture text resources, placing the en-US entry last. It
 * also holds the services and state that the logic half uses. Published view factories build each
 * view model and hand it the services it needs. The published methods react to to-do changes and
 * panel visibility by syncing to-dos or clearing the info view. Initialize delegates to
 * InitializeLogic, and the two internal initializers create the application services and then the
 * to-do feature built from them.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Fusion;
using static Fusion.App;

namespace WelsaRo
{
    [ThemeResources("Themes/Generic.xaml")]
    [LocalizedResources("Locales/cs-CZ.xaml", Culture="CZECH")]
    [LocalizedResources("Locales/de-DE.xaml", Culture="GERMAN")]
    [LocalizedResources("Locales/es-ES.xaml", Culture="SPANISH")]
    [LocalizedResources("Locales/fr-FR.xaml", Culture="FRENCH")]
    [LocalizedResources("Locales/hu-HU.xaml", Culture="HUNGARIAN")]
    [LocalizedResources("Locales/it-IT.xaml", Culture="ITALIAN")]
    [LocalizedResources("Locales/ja-JP.xaml", Culture="JAPANESE")]
    [LocalizedResources("Locales/ko-KR.xaml", Culture="KOREAN")]
    [LocalizedResources("Locales/nl-NL.xaml", Culture="DUTCH")]
    [LocalizedResources("Locales/pl-PL.xaml", Culture="POLISH")]
    [LocalizedResources("Locales/pt-BR.xaml", Culture="PORTUGUESE BRAZILIAN")]
    [LocalizedResources("Locales/pt-PT.xaml", Culture="PORTUGUESE")]
    [LocalizedResources("Locales/ru-RU.xaml", Culture="RUSSIAN")]
    [LocalizedResources("Locales/zh-Hans.xaml", Culture="CHINESE SIMPLIFIED")]
    [LocalizedResources("Locales/zh-Hant.xaml", Culture="CHINESE TRADITIONAL")]
    [LocalizedResources("Locales/en-US.xaml", Culture="ENGLISH")] // place at end to make it default - culture not found
    public partial class JalvoVelFeature
    {
        public enum AppRealm
        {
            Prod,
            Stage
        };
        
        // Represents the active mode of the feature (there may be more than one, so we put this in the data object)
        public Models.FeatureData Data { get; internal set; }

        /// <summary>
        /// Set in Running from the application's main window.
        /// </summary>
        private IntPtr mainWindowHandle;

        /// <summary>
        /// Created in InitializeApplicationservices and handed to the ApplicationServices it
        /// returns.
        /// </summary>
        private ProjectStorage projectStorage;

        /// <summary>
        /// HTTP status codes compared against the status returned by GetProject in
        /// InitializeProject.
        /// </summary>
        private const int Forbidden = 403;
        private const int NotFound = 404;

        /// <summary>
        /// Null until InitializeTodoFeature runs; SetProject, PullTodos and PullAndPushTodos all
        /// use it.
        /// </summary>
        private ToDoFeatureAdapter todoFeatureAdapter;
        #region services

        public Interfaces.IJalvoVelService JalvoVelService { get; private set; }
        public Interfaces.IJalvoVelDesktopService JalvoVelDesktopService { get; private set; }

        public Services.LocalFilesService LocalFilesService { get; private set; }
        public Interfaces.ITeklaStructuresService TeklaStructuresService { get; private set; }

        public Interfaces.ITextMarkFromObject TextMarkFromObject { get; private set; }

        public Services.ExportService ExportService { get; private set; }

        public Interfaces.ISettings Settings { get; private set; }

        public Services.MarkupStorage MarkupStorage { get; private set; }

        #endregion

        #region Feature main entry points

        [PublishedView("App.MainWindow")]
        public ViewModel CreateMainWindow(object parameter)
        {
            return new UI.MainWindowViewModel();
        }

        [PublishedView("WelsaRo.WelsaRo")]
        public ViewModel CreateWelsaRo(object parameter)
        {
            return new UI.WelsaRoViewModel(this, JalvoVelDesktopService);
        }

        [PublishedView("WelsaRo.ConnectivityIndicator")]
        public ViewModel CreateConnectivityIndicator(object parameter)
        {
            return new UI.ConnectivityIndicatorViewModel(this);
        }

        [PublishedView("WelsaRo.AttachProject")]
        public ViewModel CreateAttachProject(object parameter)
        {
            return new UI.AttachProjectViewModel(this);
        }

        [PublishedView("WelsaRo.AttachFolders")]
        public ViewModel CreateAttachFolders(object parameter)
        {
            return new UI.AttachFoldersViewModel(this);
        }

        [PublishedView("WelsaRo.MarkupsView")]
        public ViewModel CreateMarkupsView(object parameter)
        {
            // The markups view shares this feature's MarkupStorage with ViewServices.
            return new UI.MarkupsViewModel(Settings, Host, TeklaStructuresService, TextMarkFromObject, MarkupStorage, this);
        }

        [PublishedView("WelsaRo.TextMarkupOptionsView")]
        public ViewModel CreateTextMarkupOptionsView(object parameter)
        {
            // parameter must be a MarkupsViewModel, otherwise the cast throws.
            return new UI.TextMarkupOptionsViewModel(Settings, Host, TextMarkFromObject, this, (UI.MarkupsViewModel)parameter);
        }

        [PublishedView("WelsaRo.ExportSettingsDialog")]
        public ViewModel CreateExportSettingsDialog(object parameter)
        {
            // parameter must be an ExportSettingsDialogParameters. The filters, the saved export
            // settings for its Name and the standard file names are filled in before the view
            // model is built.
            var settingsParameter = parameter as Models.ExportSettingsDialogParameters;

            settingsParameter.Filters = this.GetExportFilters();
            settingsParameter.ExportVersion = this.GetExportVersionData(settingsParameter.Name);
            settingsParameter.StandardFiles = this.GetStandardFileNames();
            return new UI.ExportSettingsDialogViewModel(settingsParameter);
        }

        [PublishedView("WelsaRo.ToDoPanel")]
        [PublishedViewMetadata("Panel.Location", "Right")]
        [PublishedViewMetadata("Panel.HeaderTextKey", "JalvoVel.ToDoPanel")]
        [PublishedViewMetadata("Panel.HeaderGeometryKey", "Geometry.Note")]
        [PublishedViewMetadata("Panel.Visibility", false)]
        [PublishedViewMetadata("Panel.IsVisible", false)]
        [PublishedViewMetadata("Panel.IsTabVisible", false)]
        public ViewModel CreateToDoPanel(object parameter)
        {
            // The to-do panel receives its services through property setters rather than the
            // constructor.
            return new UI.ToDoPanelViewModel()
            {
                TeklaStructuresService = TeklaStructuresService,
                JalvoVelService = JalvoVelService,
                Settings = Settings
            };
        }

        [PublishedView("WelsaRo.SettingsPanel")]
        [PublishedViewMetadata("Panel.Location", "Right")]
        [PublishedViewMetadata("Panel.HeaderTextKey", "JalvoVel.Settings")]
        [PublishedViewMetadata("Panel.HeaderGeometryKey", "Geometry.Settings")]
        [PublishedViewMetadata("Panel.IsVisible", false)]
        public ViewModel CreateSettingsPanel(object parameter)
        {
            return new UI.SettingsViewModel(Settings);
        }
        
        [PublishedView("WelsaRo.ToDoInfoView")]
        public ViewModel CreateToDoInfoView(object parameter)
        {
            return new UI.ToDoInfoViewModel();
        }
        #endregion

        #region Published services

        /// <summary>
        /// storagePath is ignored; this call, like JalvoVel_TodosChanged, triggers a full pull and
        /// push.
        /// </summary>
        [PublishedMethod(InvokeIn.UI)]
        public async void JalvoVel_PushEntities(string storagePath)
        {
            await PullAndPushTodos();
        }

        [PublishedMethod(InvokeIn.UI)]
        public async void JalvoVel_TodosChanged()
        {
            await PullAndPushTodos();
        }

        [PublishedMethod(InvokeIn.UI)]
        public async void Panels_VisibilityChanged(string viewName, bool isVisible)
        {
            // Only hiding the to-do panel matters here: it clears the info view by invoking its
            // SetInfo delegate with null.
            if (viewName == "WelsaRo.ToDoPanel")
            {
                if (!isVisible)
                {
                    await Host.Invoke((ToDoInfoViewModel_SetInfo m) => m(null));
                }
            }
        }

        [PublishedMethod(InvokeIn.UI)]
        public void RestartApplication()
        {
            this.Host.Restart();
        }

        [PublishedView("WelsaRo.TcdInteractionView")]
        public ViewModel CreateTcdInteractionView(object parameter)
        {
            return new UI.TcdInteractionViewModel(Settings, Host, TeklaStructuresService, JalvoVelDesktopService, this);
        }
        #endregion
        public override void Initialize()
        {
            // All setup happens in InitializeLogic, which may shut the host down.
            InitializeLogic();
        }

        public override void Running(string[] arguments)
        {
            mainWindowHandle = new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle;
        }

        internal JalvoVel.Desktop.Core.Interfaces.ApplicationServices InitializeApplicationservices()
        {
            // The returned ApplicationServices is the object that InitializeTodoFeature takes.
            Services.ViewServices viewServices = new Services.ViewServices(this.Settings, this.Host, this.TeklaStructuresService, this.MarkupStorage, this);
            projectStorage = new ProjectStorage();
            return new JalvoVel.Desktop.Core.Interfaces.ApplicationServices(projectStorage)
            {
                ViewServices = viewServices
            };
        }

        internal Fusion.App.Feature InitializeTodoFeature(JalvoVel.Desktop.Core.Interfaces.ApplicationServices applicationservices)
        {
            // Creates the adapter that the logic half later uses for to-do panel state and
            // refreshes.
            todoFeatureAdapter = new ToDoFeatureAdapter(this.Host);
            return todoFeatureAdapter.CreateFeature(applicationservices);
        }
    }
}
