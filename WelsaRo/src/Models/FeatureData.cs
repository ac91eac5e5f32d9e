using System;
using System.ComponentModel;
using System.Threading;
using WelsaRo.Interfaces;

namespace WelsaRo.Models
{
    /// <summary>
    /// The state of the feature shared by its views: the attached project, the login and a busy
    /// flag. Busy scopes nest and may run on any thread; IsBusy stays true until the last one is
    /// disposed.
    /// </summary>
    public class FeatureData : INotifyPropertyChanged
    {
        private IRemoteProject project;
        private bool userLoggedIn;
        private int busyCount;

        public event PropertyChangedEventHandler PropertyChanged;

        public IRemoteProject Project
        {
            get { return project; }
            set
            {
                project = value;
                RaisePropertyChanged("Project");
            }
        }

        public bool UserLoggedIn
        {
            get { return userLoggedIn; }
            set
            {
                userLoggedIn = value;
                RaisePropertyChanged("UserLoggedIn");
            }
        }

        public bool IsBusy
        {
            get { return Volatile.Read(ref busyCount) > 0; }
        }

        /// <summary>
        /// Marks the feature busy until the returned scope is disposed.
        /// </summary>
        public IDisposable Busy()
        {
            if (Interlocked.Increment(ref busyCount) == 1)
            {
                RaisePropertyChanged("IsBusy");
            }

            return new BusyScope(this);
        }

        private void Release()
        {
            if (Interlocked.Decrement(ref busyCount) == 0)
            {
                RaisePropertyChanged("IsBusy");
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private sealed class BusyScope : IDisposable
        {
            private FeatureData data;

            public BusyScope(FeatureData data)
            {
                this.data = data;
            }

            /// <summary>
            /// A second Dispose of the same scope does nothing.
            /// </summary>
            public void Dispose()
            {
                var owner = Interlocked.Exchange(ref data, null);
                if (owner != null)
                {
                    owner.Release();
                }
            }
        }
    }
}
