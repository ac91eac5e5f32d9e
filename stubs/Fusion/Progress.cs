// Stand-in for the Fusion framework's Progress: what a progress dialog shows, and its cancellation.
using System;
using System.Threading;

namespace Fusion
{
    public sealed class Progress
    {
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();

        public event EventHandler Changed;

        public string Text { get; private set; }

        public long? Value { get; private set; }

        public CancellationToken CancellationToken => this.cancellation.Token;

        public void Report(string text)
        {
            this.Set(text, null);
        }

        public void Report(string text, int value)
        {
            this.Set(text, value);
        }

        public void Report(string text, long value)
        {
            this.Set(text, value);
        }

        public void Cancel()
        {
            this.cancellation.Cancel();
        }

        private void Set(string text, long? value)
        {
            this.Text = text;
            this.Value = value;
            this.Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
