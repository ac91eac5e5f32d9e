// Stand-in for the Fusion framework's window of a WindowViewModel: Close(result) ends the dialog with that result.
using System;

namespace Fusion
{
    public sealed class DialogWindow
    {
        public event EventHandler Closed;

        public bool IsClosed { get; private set; }

        public object Result { get; private set; }

        public void Close()
        {
            this.Close(null);
        }

        public void Close(object result)
        {
            if (this.IsClosed)
            {
                return;
            }

            this.Result = result;
            this.IsClosed = true;
            this.Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}
