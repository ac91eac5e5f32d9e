namespace IFCObjectsReader.Data
{
    /// <summary>
    /// Part position relative to its reference line: plane, depth and rotation, each with a numeric
    /// offset.
    /// </summary>
    public class InternalPosition
    {
        public enum PlaneEnum
        {
            Middle,
            Left,
            Right,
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
        }

        public double PlaneOffset { get; set; }

        public double DepthOffset { get; set; }

        public double RotationOffset { get; set; }

        public PlaneEnum Plane { get; set; }

        public DepthEnum Depth { get; set; }

        public RotationEnum Rotation { get; set; }
    }
}
