using System.Collections.Generic;

namespace IFCObjectsReader.Settings
{
    /// <summary>
    /// Object settings dictionary for configuring the IFCProperties-interface's functions
    /// </summary>
    public sealed class ObjectSettings
    {
        /// <summary>
        /// Settings for the IFC2X3-interface's configurable properties
        /// </summary>
        private static Dictionary<string, object> settings = new Dictionary<string, object>();

        /// <summary>
        /// Gets or sets the dictionary of settings
        /// </summary>
        public static Dictionary<string, object> Settings
        {
            // Process-wide static store shared by every reader. Setting it replaces the whole
            // dictionary for all callers.
            get { return settings; }
            set { settings = value; }
        }
    }
}
