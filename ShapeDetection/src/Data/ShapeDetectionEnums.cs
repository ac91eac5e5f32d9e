/*
 * Defines the profile shape and orientation codes. Some shape values are set explicitly, which
 * leaves 2 unused and puts U5 and U6 at 22 and 23, T1 at 30 and Unknown at 100.
 */
namespace ShapeDetection.Data
{
    public enum ProfileShape
    {
        I1 = 0,
        I2,
        I3 = 3,
        I4,
        I5,
        I6,
        I7,
        I8,
        L1,
        L2,
        L3,
        L4,
        U1,
        U2,
        U3,
        U4,
        Rectangle,
        RectangleHollow1,
        RectangleHollow2,
        Circle,
        CircleHollow,
        U5,
        U6,
        T1 = 30,
        T2,
        Unknown = 100
    }

    public enum OrientationEnum
    {
        Horizontal = 0,
        Vertical
    }
}
