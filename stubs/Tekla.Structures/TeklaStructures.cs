// Stand-in for the CAD host program itself: the connection to it, its version, and its events. The host's side
// raises the events: RaiseClosed here, and RaiseLoaded, RaiseChanged and RaiseSaved on Model.
using System;

namespace Tekla.Structures
{
    public static class TeklaStructures
    {
        /// <summary>The open model's events.</summary>
        public static ModelEvents Model { get; } = new ModelEvents();

        /// <summary>The host's version text.</summary>
        public static string Version { get; set; } = "1.0";

        /// <summary>The host program closes.</summary>
        public static event EventHandler Closed;

        /// <summary>True when the host runs with a model open.</summary>
        public static bool Connect() => new global::Tekla.Structures.Model.Model().GetConnectionStatus();

        public static void RaiseClosed() => Closed?.Invoke(null, EventArgs.Empty);

        public class ModelEvents
        {
            /// <summary>A model was opened.</summary>
            public event EventHandler Loaded;

            /// <summary>The model's objects changed.</summary>
            public event EventHandler Changed;

            /// <summary>The model was saved.</summary>
            public event EventHandler Saved;

            public void RaiseLoaded() => Loaded?.Invoke(this, EventArgs.Empty);

            public void RaiseChanged() => Changed?.Invoke(this, EventArgs.Empty);

            public void RaiseSaved() => Saved?.Invoke(this, EventArgs.Empty);
        }
    }
}
