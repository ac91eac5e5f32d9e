// Stand-in for the Fusion framework's App: the desktop application with its features, host and user.
// It owns a WPF Application (created by Start) rather than deriving from one, so that Feature, nested here,
// loads where WPF does not run (tests under Mono); App.Current is that WPF Application.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace Fusion
{
    public class App
    {
        /// <summary>Settings of the application, which may be set before Start.</summary>
        public static AppSettings Settings { get; } = new AppSettings();

        public static System.Windows.Application Current => System.Windows.Application.Current;

        public IHost Host { get; private set; }

        public IUser User { get; set; }

        /// <summary>Creates the WPF application, loads and initializes the features, shows "App.MainWindow" and runs.</summary>
        public static void Start(App app, SettingsOverrides settings)
        {
            Wpf.Shell.Run(app, settings ?? new SettingsOverrides());
        }

        /// <summary>Gives the app and its features the host; each feature gets it as it is loaded.</summary>
        internal IList<Feature> Load(Host host)
        {
            this.Host = host;
            host.User = this.User;
            host.Register(this);
            List<Feature> features = new List<Feature>();
            foreach (Feature feature in this.LoadFeatures())
            {
                feature.Host = host;
                host.Register(feature);
                features.Add(feature);
            }

            return features;
        }

        internal void RaiseKeyDown(KeyEventArgs e)
        {
            this.OnKeyDown(e);
        }

        internal void RaiseStopping(CancelEventArgs cancel)
        {
            this.Stopping(cancel);
        }

        protected virtual IEnumerable<Feature> LoadFeatures()
        {
            yield return new PanelsFeature();
        }

        protected virtual void OnKeyDown(KeyEventArgs e)
        {
        }

        protected virtual void Stopping(CancelEventArgs cancel)
        {
        }

        public class SettingsOverrides
        {
            /// <summary>The host language name, for example ENGLISH.</summary>
            public string Culture { get; set; }

            public string RegistryPath { get; set; }

            public string DataFolder { get; set; }
        }

        public abstract class Feature
        {
            public IHost Host { get; set; }

            public virtual void Initialize()
            {
            }

            public virtual void Running(string[] arguments)
            {
            }
        }
    }
}
