// Stand-in for the Fusion framework's event helpers: raise an event that may have no handler.
using System;

namespace Fusion
{
    public static class EventHandlerExtensions
    {
        public static void Raise(this EventHandler handler, object sender)
        {
            handler?.Invoke(sender, EventArgs.Empty);
        }
    }
}
