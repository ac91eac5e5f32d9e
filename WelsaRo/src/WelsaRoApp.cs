/*
 * Starts the desktop app. Main reads the Tekla Structures language and falls back to ENGLISH when
 * it is not listed. It then creates the app with its auth provider, sets the to-do panel
 * visibility setting to False, picks the registry path and data folder, and starts the app.
 * LoadFeatures yields the base features, then the main feature, an explorer, the to-do feature and
 * the core feature, and the last three share one ApplicationServices built by the main feature.
 * Service addresses come from app.config, F9 opens a diagnostic window, and closing logs out
 * unless the Brimeto cookie is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Fusion;
using Tekla.Structures.Catalogs;
using JalvoVel.Desktop.Core;
using JalvoVel.Desktop.Core.Interfaces;
using JalvoVel.Desktop.Core.Explorer;
using JalvoVel.Desktop.Features.ToDo;
using WelsaRo.Properties;
using WelsaRo.Services;

using System.Configuration;
using Tekla.Structures;
using Brimeto.Identity.AuthProvider;
using Brimeto.Identity;

namespace WelsaRo
{
    internal class WelsaRoApp : App
    {
        /// <summary>
        /// These are the only accepted XS_LANGUAGE values; any other value, including one left
        /// empty because the option was never written, becomes ENGLISH.
        /// </summary>
        static readonly string[] Languages = {
                                                 "ENGLISH",
                                                 "CHINESE TRADITIONAL",
                                                 "CHINESE SIMPLIFIED",
                                                 "RUSSIAN",
                                                 "PORTUGUESE",
                                                 "PORTUGUESE BRAZILIAN",
                                                 "POLISH",
                                                 "DUTCH",
                                                 "KOREAN",
                                                 "JAPANESE",
                                                 "ITALIAN",
                                                 "HUNGARIAN",
                                                 "FRENCH",
                                                 "SPANISH",
                                                 "GERMAN",
                                                 "CZECH",
                                             };

        private JalvoVelFeature mainFeature;

        /// <summary>
        /// Set once in Main, then used as the startup culture and passed to TextMarkFromObject, so
        /// one language holds for the whole session.
        /// </summary>
        static string lang;

        [STAThread]
        public static void Main(string[] args)
        {
            try
            {
                lang = string.Empty;
                TeklaStructuresSettings.GetAdvancedOption("XS_LANGUAGE", ref lang);

                if (!Languages.Contains(lang))
                {
                    lang = "ENGLISH";
                }
                // Create App instance
                var app = new WelsaRoApp{ AuthProvider = new AtcAuthProvider() };
                // The same provider object also serves as the app's User.
                app.User = app.AuthProvider;
                // Written to the static Settings before App.Start, so the value is in place when
                // the app begins.
                Settings["Panels.Visibility:WelsaRo.ToDoPanel"] = "False";

                // Registry path and data folder come from the command line, otherwise from app.config if named there
                var settings = new App.SettingsOverrides { Culture = lang };
                GetRegistryAndAppDataFolder(settings, args);

                // Run App w/ overridden settings
                App.Start(app, settings);

            }
            catch (Exception exc)
            {
                // Any failure during startup, including one thrown by App.Start, is shown with the
                // full exception text in a message box and is not rethrown.
                System.Windows.MessageBox.Show(exc.ToString(), "WelsaRo: error");
            }


        }

        /// <summary>
        /// Shut down the app
        /// </summary>
        [PublishedMethod]
        public void WelsaRoApp_Shutdown()
        {
            Current.Shutdown();
        }

        /// <summary>
        /// Gets the registry and application data folder. Uses the app.config entries unless exactly two command line arguments are given
        /// </summary>
        /// <param name="settings">The settings override, to hold the registry path and data folder</param>
        /// <param name="args">The command line arguments</param>
        private static void GetRegistryAndAppDataFolder(App.SettingsOverrides settings, string[] args)
        {
            // Exactly two arguments set both values, registry path first and data folder second;
            // any other count falls through to app.config.
            if (args.Length == 2)
            {
                settings.RegistryPath = args[0];
                settings.DataFolder = args[1];
                return;
            }

            // Namings of the app.config settings
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["FullTsRegistryKey"]))
            {
                // Each app.config entry is applied only when it is non-empty, so a missing key
                // leaves that override unset.
                settings.RegistryPath = ConfigurationManager.AppSettings["FullTsRegistryKey"];
            }
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["FullTsAppDataFolder"]))
            {
                settings.DataFolder = ConfigurationManager.AppSettings["FullTsAppDataFolder"];
            }
        }

        internal JalvoVelFeature InitializeMainFeature()
        {
            // Both keys must hold absolute addresses: the Uri constructor throws on a missing
            // (null) or malformed value, and the exception stops LoadFeatures.
            Uri serviceUri = new Uri(ConfigurationManager.AppSettings["ServiceUri"]);
            Uri authUri = new Uri(ConfigurationManager.AppSettings["AuthUri"]);
            JalvoVelFeature.AppRealm connectorEnvironment = this.GetConnectorEnvironment(serviceUri);

            // One TeklaStructuresService instance is shared by the main feature and by
            // ExportService.
            TeklaStructuresService teklaStructuresService = new TeklaStructuresService(this.Host);

            this.mainFeature = new JalvoVelFeature(
                                   new JalvoVelService(serviceUri, authUri, connectorEnvironment),
                                   new JalvoVelDesktopService(),
                                   new LocalFilesService(),
                                   teklaStructuresService,
                                   new TextMarkFromObject(lang),
                                   new ExportService(teklaStructuresService),
                                   WelsaRo.Properties.Settings.Default);

            return this.mainFeature;
        }

        private JalvoVelFeature.AppRealm GetConnectorEnvironment(Uri serviceUri)
        {
            // The check matches ".stage." anywhere in the full address, host or path, and gives
            // Stage; every other address gives Prod.
            return serviceUri.ToString().Contains(".stage.")
                       ? JalvoVelFeature.AppRealm.Stage
                       : JalvoVelFeature.AppRealm.Prod;
        }




        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // F9 - Open diagnostic window
            if (e.Match(Key.F9))
            {
                // Marked handled before the window opens, so other handlers do not process this F9
                // press.
                e.Handled = true;
                this.Host.UI.ShowDiagnosticWindow();
            }
        }

        protected override IEnumerable<Feature> LoadFeatures()
        {
            // The base features come first, followed by the app's own features in a fixed order.
            foreach (Feature feature in base.LoadFeatures())
            {
                yield return feature;
            }

            //Load the feature for JalvoVel
            yield return this.InitializeMainFeature();

            // This depends on mainFeature having been set by InitializeMainFeature above; because
            // this is an iterator, the line runs only after the caller has taken the main feature
            // and asked for the next one.
            ApplicationServices applicationServices = this.mainFeature.InitializeApplicationservices();
            yield return new ExplorerFeature(applicationServices);

            ////Load the tabinterface feature
            yield return this.mainFeature.InitializeTodoFeature(applicationServices);

            yield return new CoreFeature(applicationServices);
        }

        /// <summary>
        /// On close, signs out unless the Brimeto cookie is set, meaning login is remembered.
        /// Closing is never cancelled here.
        /// </summary>
        protected override void Stopping(CancelEventArgs cancel)
        {
            // User clicks X
            if (AuthProvider.IsBrimetoCookieSet() == false)
            {
                // Nothing here waits for the logout request to finish before Stopping returns.
                Host.Invoke((WelsaRoAppConnectivity_LogOut m) => m());
            }
        }

        private delegate void WelsaRoAppConnectivity_LogOut();

        /// <summary>
        /// Set in Main's object initializer, and read in Stopping for the cookie check.
        /// </summary>
        private AtcAuthProvider AuthProvider { get; set; }
    }
}
