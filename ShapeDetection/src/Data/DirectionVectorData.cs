/*
 * Pairs a direction vector with the tolerance passed in alongside it. Both can still be changed
 * after construction.
 */
using Tekla.Structures.Geometry3d;

namespace ShapeDetection.Data
{
    public class DirectionVectorData
    {
        public DirectionVectorData(double tolerance, Vector directionVector)
        {
            AngleTolerance = tolerance;
            DirectionVector = directionVector;
        }

        public double AngleTolerance { get; set; }
        public Vector DirectionVector { get; set; }
    }
}
