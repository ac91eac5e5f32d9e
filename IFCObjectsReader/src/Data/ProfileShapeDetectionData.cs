/*
 * Result record for a profile shape check: the shape and orientation found, a total point count,
 * and index lists of right turns and chamfer points. The lists start null because nothing here
 * creates them, and both enums end in Other.
 */
using System.Collections.Generic;

namespace IFCObjectsReader.Data
{
    public class ProfileShapeDetectionData
    {
        public enum ProfileOrientationEnum
        {
            Vertical = 0,
            Horizontal,
            Other,
        }

        public enum ProfileShapeEnum
        {
            IShape = 0,
            LShape,
            TShape,
            UShape,
            CShape,
            Other,
        }

        public ProfileShapeEnum ProfileShape { get; set; }

        public int TotalPointCount { get; set; }

        public List<int> RightTurnIdxs { get; set; }

        public List<int> ChamferPointIdxs { get; set; }

        public ProfileOrientationEnum Orientation { get; set; }
    }
}
