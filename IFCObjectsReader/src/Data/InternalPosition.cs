/*
 * Describes a position as three enum choices (plane, depth, rotation), each paired with a numeric
 * offset, all freely settable. Because the DepthEnum aliases share values with Front and Behind,
 * they compare equal to them. ToString on such a value may print any of the names that share it.
 */
namespace IFCObjectsReader.Data
{
    public class InternalPosition
    {
        public enum PlaneEnum
        {
            Middle,
            Left,
            Right,
            Top,
            Topmost,
            Bottom,
        }

        public enum RotationEnum
        {
            Front,
            Top,
            Back,
            Below,
        }

        public enum DepthEnum
        {
            Middle,
            Front,
            Behind,
            // The slab rule names the same sides Infront/Behind in one setter and Above/Below in the other.
            Infront = Front,
            Above = Front,
            Below = Behind,
        }

        public double PlaneOffset { get; set; }

        public double DepthOffset { get; set; }

        public double RotationOffset { get; set; }

        public PlaneEnum Plane { get; set; }

        public DepthEnum Depth { get; set; }

        public RotationEnum Rotation { get; set; }
    }
}
