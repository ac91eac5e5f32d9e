/*
 * String keys for kinds of model content, kept as constants so every caller compares against one
 * spelling. Each value matches its constant name, except CASTUNIT, whose value has an underscore.
 */
namespace WelsaRo.Models
{
    public class ContentTypes
    {
        public const string ASSEMBLY = "ASSEMBLY";
        public const string BEAM = "BEAM";
        public const string BOLT = "BOLT";
        public const string CASTUNIT = "CAST_UNIT";
        public const string COLUMN = "COLUMN";
        public const string FOOTING = "FOOTING";
        public const string PANEL = "PANEL";
        public const string PART = "PART";
        public const string PLATE = "PLATE";
        public const string PROJECT = "PROJECT";
        public const string REBAR = "REBAR";
        public const string SLAB = "SLAB";
        public const string TASK = "TASK";
        /// <summary>
        /// The two pour entries use underscores in both their names and their values.
        /// </summary>
        public const string POUR_OBJECT = "POUR_OBJECT";
        public const string POUR_BREAK = "POUR_BREAK";
        public const string WELD = "WELD";
        public const string SURFACING = "SURFACING";
        public const string SURFACE = "SURFACE";
    }
}
