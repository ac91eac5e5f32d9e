using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using Brimeto.Identity.AuthProvider;
using Brimeto.Identity.AuthProvider.CredentialsDialog;
using Fusion;
using Newtonsoft.Json;
using Tekla.Structures;
using global::WelsaRo;
using WelsaRo.Services;
using WelsaRo.UI;
using JalvoVel.Desktop.Core;
using JalvoVel.Desktop.Core.Explorer;
using JalvoVel.Desktop.Core.Interfaces;

namespace Tests.WelsaRo
{
    /// <summary>
    /// The program as WelsaRoApp loads it (features, real services) in a host without the WPF window, against a
    /// temporary cloud folder (the cloud stand-in's files) and a temporary model folder (the CAD stand-in). SignIn
    /// signs in through the connectivity indicator: the licence request is refused and its path runs, so tests
    /// begin behind the refused licence. Use with [Collection("CAD model")]: MODEL_FOLDER is one per process.
    /// </summary>
    internal sealed class CloudFixture : IDisposable
    {
        public const string Region = "europe";
        public const string UserName = "Ann";
        public const string UserId = "u-ann";

        /// <summary>app.config's ServiceUri is read once per process, so the cloud folder is one per process, seeded anew by each fixture.</summary>
        public static readonly string CloudFolder = Path.Combine(Path.GetTempPath(), "welsaro-cloud-" + Guid.NewGuid().ToString("N"));

        private readonly string root = Path.Combine(Path.GetTempPath(), "welsaro-" + Guid.NewGuid().ToString("N"));
        private readonly string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private readonly List<MessageDialog> messages = new List<MessageDialog>();
        private readonly byte[] screenshot;

        static CloudFixture()
        {
            SetAppSettings("ServiceUri", new Uri(CloudFolder + Path.DirectorySeparatorChar).AbsoluteUri, "AuthUri", "https://identity.example/");
        }

        /// <param name="openModel">False: the CAD program has no model open (MODEL_FOLDER names a missing folder).</param>
        /// <param name="screenshot">The image that the CAD program's snapshot gives (it puts it on the clipboard, which
        /// holds no images under Mono); null: the snapshot gives none.</param>
        public CloudFixture(bool openModel = true, byte[] screenshot = null)
        {
            this.screenshot = screenshot;
            this.ProjectId = "p" + Guid.NewGuid().ToString("N");
            this.ModelFolder = Path.Combine(this.root, "model");
            if (openModel)
            {
                Directory.CreateDirectory(this.ModelFolder);
            }

            Environment.SetEnvironmentVariable("MODEL_FOLDER", this.ModelFolder);
            // %LOCALAPPDATA% (the to-do storage) under Mono.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(this.root, "localdata"));

            if (Directory.Exists(CloudFolder))
            {
                Directory.Delete(CloudFolder, true);
            }

            WriteJson(Path.Combine(CloudFolder, "users.json"), new[]
            {
                new { Id = UserId, IdToken = "id." + UserName.ToLowerInvariant(), FirstName = UserName, LastName = "Lee", Unlicensed = false }
            });
            this.AddProject(this.ProjectId, "Bridge");

            this.Host = new Host();
            this.Host.ShutdownHandler = () => this.HostShutdowns++;
            this.Host.RestartHandler = () => this.HostRestarts++;
            this.Host.UI.MessageDialogResponder = dialog =>
            {
                lock (this.messages)
                {
                    this.messages.Add(dialog);
                }

                return this.Answer?.Invoke(dialog) ?? dialog.ButtonKeys[0];
            };
            this.Host.UI.DialogPresenter = this.Present;

            // WelsaRoApp_Shutdown of WelsaRoApp ends the WPF application, which does not run here: ProgramApp loads the
            // features as WelsaRoApp.LoadFeatures does (StartTests loads the real one), the user as Main sets it, and
            // records WelsaRoApp_Shutdown.
            this.Provider = new AtcAuthProvider();
            var app = new ProgramApp(this) { User = this.Provider };
            IList<App.Feature> features = app.Load(this.Host);
            this.Feature = features.OfType<JalvoVelFeature>().Single();
            this.ToDo = features.OfType<JalvoVel.Desktop.Features.ToDo.ToDoFeature>().Single();

            foreach (App.Feature feature in features)
            {
                feature.Initialize();
            }

            // The indicator of the main window, without its Initialize (the ping timer needs the WPF application).
            this.Connectivity = this.Attach<ConnectivityIndicatorViewModel>(this.Feature.CreateConnectivityIndicator(null));
        }

        public Host Host { get; }

        public AtcAuthProvider Provider { get; }

        public JalvoVelFeature Feature { get; }

        public JalvoVel.Desktop.Features.ToDo.ToDoFeature ToDo { get; }

        public ConnectivityIndicatorViewModel Connectivity { get; }

        public string ProjectId { get; }

        public string ModelFolder { get; }

        /// <summary>The project's folder in the cloud folder.</summary>
        public string ProjectFolder => Path.Combine(CloudFolder, Region, this.ProjectId);

        /// <summary>Answers message dialogs; without it (or when it gives null) the first button is the answer.</summary>
        public Func<MessageDialog, string> Answer { get; set; }

        /// <summary>Shows every dialog other than the sign-in one.</summary>
        public Action<ViewModel> Dialog { get; set; }

        /// <summary>"Remember me" in the sign-in dialog.</summary>
        public bool SaveSignIn { get; set; }

        public int HostShutdowns { get; private set; }

        public int HostRestarts { get; private set; }

        /// <summary>Calls of WelsaRoApp_Shutdown.</summary>
        public int AppShutdowns { get; private set; }

        public IList<string> Messages
        {
            get
            {
                lock (this.messages)
                {
                    return this.messages.Select(m => m.Message).ToList();
                }
            }
        }

        public string Text(string key) => this.Host.UI.GetLocalizedText(key);

        /// <summary>Adds a project to the region; users: who has access (null: everyone).</summary>
        public void AddProject(string id, string name, params string[] users)
        {
            WriteJson(Path.Combine(CloudFolder, Region, id, "project.json"), new { Name = name, RootFolderIdentifier = (string)null, Users = users.Length == 0 ? null : users });
        }

        /// <summary>Binds the model to the project, as an earlier attach left it.</summary>
        public void Bind(string projectId = null)
        {
            new Tekla.Structures.Model.Model().GetProjectInfo().SetUserProperty("__BRIMETOHUBID", (projectId ?? this.ProjectId) + ";" + Region);
        }

        /// <summary>Signs in with the sign-in dialog, then the licence is refused; waits until LogIn ends.</summary>
        public void SignIn()
        {
            this.Connectivity.LogIn(null);
            Until(() => !this.Connectivity.Connecting && (this.AppShutdowns > 0 || this.messages.Count > 0));
        }

        public T Attach<T>(ViewModel viewModel) where T : ViewModel
        {
            viewModel.Host = this.Host;
            this.Host.Register(viewModel);
            return (T)viewModel;
        }

        public static void Execute(ViewModel viewModel, string command, object parameter = null)
        {
            ((ICommand)TypeDescriptor.GetProperties(viewModel)[command].GetValue(viewModel)).Execute(parameter);
        }

        public static void Until(Func<bool> condition)
        {
            for (int i = 0; i < 500 && !condition(); i++)
            {
                Thread.Sleep(10);
            }
        }

        /// <summary>Sets app.config entries of this process: a key, its value, the next key, ...</summary>
        public static void SetAppSettings(params string[] keysAndValues)
        {
            string file = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            var config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = file }, ConfigurationUserLevel.None);
            for (int i = 0; i < keysAndValues.Length; i += 2)
            {
                config.AppSettings.Settings.Remove(keysAndValues[i]);
                config.AppSettings.Settings.Add(keysAndValues[i], keysAndValues[i + 1]);
            }

            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
            // Mono's RefreshSection does nothing: drop the configuration it has read already (the trace reads it at
            // its first use), so that the saved file is read again.
            object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic)?.GetValue(null);
            system?.GetType().GetField("cfg", BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(system, null);
        }

        public static void WriteJson(string path, object value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(value));
        }

        public void Dispose()
        {
            // The CAD stand-in's events are static: drop the handlers this program added.
            typeof(TeklaStructures).GetField("Closed", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            foreach (string name in new[] { "Loaded", "Changed", "Saved" })
            {
                typeof(TeklaStructures.ModelEvents).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(TeklaStructures.Model, null);
            }

            Tekla.Structures.Model.UI.ViewHandler.CloseAll();
            Environment.SetEnvironmentVariable("MODEL_FOLDER", null);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", this.dataHome);
            foreach (string folder in new[] { this.root, CloudFolder })
            {
                try
                {
                    Directory.Delete(folder, true);
                }
                catch (IOException)
                {
                }
            }
        }

        private void Present(ViewModel viewModel)
        {
            var credentials = viewModel as CredentialsDialogViewModel;
            if (credentials == null)
            {
                this.Dialog?.Invoke(viewModel);
                return;
            }

            credentials.Credentials.UserName = UserName;
            credentials.Credentials.Password = "secret";
            credentials.Credentials.Save = this.SaveSignIn;
            Execute(credentials, "GetCredentialsForLogIn");
        }

        /// <summary>WelsaRoApp's features, made as its InitializeMainFeature and LoadFeatures make them.</summary>
        private sealed class ProgramApp : App
        {
            private readonly CloudFixture fixture;

            public ProgramApp(CloudFixture fixture)
            {
                this.fixture = fixture;
            }

            /// <summary>WelsaRoApp_Shutdown ends the WPF application, which does not run here: it is counted.</summary>
            [PublishedMethod]
            public void WelsaRoApp_Shutdown()
            {
                this.fixture.AppShutdowns++;
            }

            protected override IEnumerable<Feature> LoadFeatures()
            {
                foreach (Feature feature in base.LoadFeatures())
                {
                    yield return feature;
                }

                Uri serviceUri = new Uri(ConfigurationManager.AppSettings["ServiceUri"]);
                Uri authUri = new Uri(ConfigurationManager.AppSettings["AuthUri"]);
                var teklaStructuresService = this.fixture.screenshot == null ? new TeklaStructuresService(this.Host) : new SnapshotService(this.Host, this.fixture.screenshot);
                var mainFeature = new JalvoVelFeature(
                    new JalvoVelService(serviceUri, authUri, JalvoVelFeature.AppRealm.Prod),
                    new JalvoVelDesktopService(),
                    new LocalFilesService(),
                    teklaStructuresService,
                    new TextMarkFromObject("ENGLISH"),
                    new ExportService(teklaStructuresService),
                    global::WelsaRo.Properties.Settings.Default);
                yield return mainFeature;

                ApplicationServices applicationServices = mainFeature.InitializeApplicationservices();
                yield return new ExplorerFeature(applicationServices);
                yield return mainFeature.InitializeTodoFeature(applicationServices);
                yield return new CoreFeature(applicationServices);
            }
        }

        private sealed class SnapshotService : TeklaStructuresService
        {
            private readonly byte[] screenshot;

            public SnapshotService(IHost host, byte[] screenshot) : base(host)
            {
                this.screenshot = screenshot;
            }

            public override byte[] GetScreenshotImageBytes(string text) => this.screenshot;
        }
    }
}
