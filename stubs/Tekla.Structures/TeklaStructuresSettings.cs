// Stand-in for the CAD host's Tekla.Structures.TeklaStructuresSettings: advanced options (XSBIN, XS_PROJECT,
// XS_FIRM, XS_SYSTEM, XS_PROFDB, ...) are read from the environment variables of the same names.
using System;

namespace Tekla.Structures
{
    public static class TeklaStructuresSettings
    {
        /// <summary>False, and value untouched, when the option is not set.</summary>
        public static bool GetAdvancedOption(string variableName, ref string value)
        {
            var setting = Environment.GetEnvironmentVariable(variableName);
            if (setting == null) return false;
            value = setting;
            return true;
        }

        /// <summary>A yes/no option: TRUE, YES or 1 (any case) is true, anything else false; untouched when not set.</summary>
        public static bool GetAdvancedOption(string variableName, ref bool value)
        {
            var setting = string.Empty;
            if (!GetAdvancedOption(variableName, ref setting)) return false;
            var text = setting.Trim().ToUpperInvariant();
            value = text == "TRUE" || text == "YES" || text == "1";
            return true;
        }
    }
}
