// Stand-in for the Fusion framework's AuthorizationToken: a licence token; disposing it releases the licence.
using System;

namespace Fusion
{
    public sealed class AuthorizationToken : IDisposable
    {
        private Action release;

        public AuthorizationToken(string value, Action release)
        {
            this.Value = value;
            this.release = release;
        }

        public string Value { get; private set; }

        public void Dispose()
        {
            Action action = this.release;
            this.release = null;
            action?.Invoke();
        }
    }
}
