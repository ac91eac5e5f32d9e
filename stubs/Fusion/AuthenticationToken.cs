// Stand-in for the Fusion framework's AuthenticationToken: a sign-in token; disposing it signs out.
using System;

namespace Fusion
{
    public sealed class AuthenticationToken : IDisposable
    {
        private Action release;

        public AuthenticationToken(string value, string principal, Action release)
        {
            this.Value = value;
            this.Principal = principal;
            this.release = release;
        }

        public string Value { get; private set; }

        public string Principal { get; private set; }

        public void Dispose()
        {
            Action action = this.release;
            this.release = null;
            action?.Invoke();
        }
    }
}
