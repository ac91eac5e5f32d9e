// Stand-in for the Fusion framework's WPF shell: runs the app in a WPF Application with "App.MainWindow" as its main window.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace Fusion.Wpf
{
    internal static class Shell
    {
        internal static Host CurrentHost { get; private set; }

        public static void Run(App app, App.SettingsOverrides settings)
        {
            Application application = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            bool running = false;
            bool shutdownRequested = false;
            string[] arguments = Environment.GetCommandLineArgs().Skip(1).ToArray();
            Host host = new Host
            {
                Culture = string.IsNullOrEmpty(settings.Culture) ? "ENGLISH" : settings.Culture,
                UIContext = new DispatcherSynchronizationContext(application.Dispatcher)
            };
            host.ShutdownHandler = () =>
            {
                shutdownRequested = true;
                if (running)
                {
                    application.Shutdown();
                }
            };
            host.RestartHandler = () =>
            {
                Process.Start(Assembly.GetEntryAssembly().Location, string.Join(" ", arguments.Select(a => "\"" + a + "\"")));
                host.Shutdown();
            };
            Presenters.Install(host);
            CurrentHost = host;

            IList<App.Feature> features = app.Load(host);
            foreach (object part in host.Parts)
            {
                AddResources(application, host, part);
            }

            foreach (App.Feature feature in features)
            {
                feature.Initialize();
            }

            if (shutdownRequested)
            {
                return;
            }

            ViewModel mainViewModel = host.CreateViewModel("App.MainWindow", null);
            Window window = Views.AsWindow(Views.Create(mainViewModel));
            window.KeyDown += (sender, e) => app.RaiseKeyDown(e);
            window.Closing += (sender, e) => app.RaiseStopping(e);
            application.MainWindow = window;
            application.ShutdownMode = ShutdownMode.OnMainWindowClose;
            window.Show();

            foreach (App.Feature feature in features)
            {
                feature.Running(arguments);
            }

            if (!shutdownRequested)
            {
                running = true;
                application.Run(window);
            }
        }

        /// <summary>Merges a part's theme dictionaries and puts its localized texts in the application resources.</summary>
        private static void AddResources(Application application, Host host, object part)
        {
            string assemblyName = part.GetType().Assembly.GetName().Name;
            foreach (ThemeResourcesAttribute theme in part.GetType().GetCustomAttributes(typeof(ThemeResourcesAttribute), true))
            {
                try
                {
                    application.Resources.MergedDictionaries.Add(new ResourceDictionary
                    {
                        Source = new Uri("pack://application:,,,/" + assemblyName + ";component/" + theme.Path)
                    });
                }
                catch (Exception exception)
                {
                    host.Diagnostics.Error(exception.ToString());
                }
            }

            foreach (KeyValuePair<string, string> text in host.GetLocalizedTexts(part))
            {
                application.Resources[text.Key] = text.Value;
            }
        }
    }
}
