// Stand-in for the Fusion framework's IHost: what features and view models reach the application through.
using System;
using System.Threading.Tasks;

namespace Fusion
{
    public interface IHost
    {
        IUserInterface UI { get; }

        IDiagnostics Diagnostics { get; }

        IUser User { get; }

        Task Invoke<TDelegate>(Action<TDelegate> invocation) where TDelegate : class;

        void Restart();

        void Shutdown();
    }
}
