// Stand-in for the Fusion framework's host: the parts (app, features, user, live view models) and the calls routed to them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Fusion
{
    public class Host : IHost
    {
        private readonly List<object> parts = new List<object>();
        private readonly LocalizedTexts localizedTexts = new LocalizedTexts();
        private IUser user;

        public Host()
        {
            this.UI = new UserInterface(this);
            this.Diagnostics = new DiagnosticsLog();
            this.Culture = "ENGLISH";
        }

        public UserInterface UI { get; private set; }

        public DiagnosticsLog Diagnostics { get; private set; }

        /// <summary>The host language name (for example ENGLISH) that picks the Locales resources.</summary>
        public string Culture { get; set; }

        /// <summary>The UI thread's context; published methods run there. Null runs them inline.</summary>
        public SynchronizationContext UIContext { get; set; }

        public Action ShutdownHandler { get; set; }

        public Action RestartHandler { get; set; }

        public IUser User
        {
            get
            {
                return this.user;
            }

            set
            {
                this.user = value;
                if (value != null)
                {
                    value.Host = this;
                    this.Register(value);
                }
            }
        }

        public IList<object> Parts
        {
            get
            {
                lock (this.parts)
                {
                    return this.parts.ToArray();
                }
            }
        }

        IUserInterface IHost.UI => this.UI;

        IDiagnostics IHost.Diagnostics => this.Diagnostics;

        public void Register(object part)
        {
            lock (this.parts)
            {
                if (!this.parts.Contains(part))
                {
                    this.parts.Add(part);
                }
            }
        }

        public void Unregister(object part)
        {
            lock (this.parts)
            {
                this.parts.Remove(part);
            }
        }

        /// <summary>Calls the [PublishedMethod] named like the delegate type on every part that has one.</summary>
        public Task Invoke<TDelegate>(Action<TDelegate> invocation) where TDelegate : class
        {
            try
            {
                string name = typeof(TDelegate).Name;
                foreach (object part in this.Parts)
                {
                    foreach (MethodInfo method in FindMethods(part.GetType(), name, typeof(PublishedMethodAttribute)))
                    {
                        TDelegate target = Delegate.CreateDelegate(typeof(TDelegate), part, method, false) as TDelegate;
                        if (target != null)
                        {
                            this.RunOnUIThread(() => invocation(target));
                        }
                    }
                }

                return Task.FromResult(true);
            }
            catch (Exception exception)
            {
                return Task.FromException(exception);
            }
        }

        /// <summary>Creates the view model of a published view and attaches it.</summary>
        public ViewModel CreateViewModel(string viewName, object parameter)
        {
            foreach (object part in this.Parts)
            {
                foreach (MethodInfo method in part.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    PublishedViewAttribute view;
                    try
                    {
                        view = method.GetCustomAttributes(typeof(PublishedViewAttribute), true).Cast<PublishedViewAttribute>().FirstOrDefault();
                    }
                    catch (System.IO.FileNotFoundException)
                    {
                        // A method over types of an assembly that is not here (WPF where WPF does not run) publishes no view.
                        continue;
                    }

                    if (view != null && view.Name == viewName)
                    {
                        ViewModel viewModel = (ViewModel)Call(method, part, parameter);
                        return viewModel == null ? null : this.Attach(viewModel);
                    }
                }
            }

            this.Diagnostics.Error("No published view named " + viewName);
            return null;
        }

        /// <summary>Gives a view model this host, makes its published methods reachable and initializes it.</summary>
        public ViewModel Attach(ViewModel viewModel)
        {
            viewModel.Host = this;
            this.Register(viewModel);
            viewModel.RunInitialize();
            return viewModel;
        }

        public string GetLocalizedText(string key)
        {
            return this.localizedTexts.Get(key, this.Culture, this.Parts);
        }

        public IDictionary<string, string> GetLocalizedTexts(object part)
        {
            return this.localizedTexts.GetAll(part, this.Culture);
        }

        public void Restart()
        {
            this.RestartHandler?.Invoke();
        }

        public void Shutdown()
        {
            this.ShutdownHandler?.Invoke();
        }

        internal void RunOnUIThread(Action action)
        {
            SynchronizationContext context = this.UIContext;
            if (context == null || context == SynchronizationContext.Current)
            {
                action();
            }
            else
            {
                context.Send(state => action(), null);
            }
        }

        private static IEnumerable<MethodInfo> FindMethods(Type type, string name, Type attributeType)
        {
            return type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(m => m.Name == name && m.IsDefined(attributeType, true));
        }

        private static object Call(MethodInfo method, object target, object parameter)
        {
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? new object[0] : new[] { parameter });
            }
            catch (TargetInvocationException exception)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                throw;
            }
        }
    }
}
