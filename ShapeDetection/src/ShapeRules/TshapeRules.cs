/*
 * Builds the two T-section rules, a twelve-point outline with rounded corners and an eight-point
 * outline without them. ShapeDetector.DetectShapeData tests each rule against an outline in this
 * order: point count, direction vectors, chamfers, then the same-X and same-Y index groups. On a
 * match, the rule's orientation is copied to the result, and the rule's index fields go to
 * ParameterCalculator.GetProfileParameters along with the result.
 */
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;
using ShapeDetection.Data;

namespace ShapeDetection.ShapeRules
{
    /// <summary>
    /// Shape rules for T sections; point indexes count from the bottom-left start point set by
    /// ShapeDetector.
    /// </summary>
    public class TshapeRules
    {
        /// <summary>
        /// maxFlangeSlopeAngle is not used by these rules.
        /// </summary>
        public List<ProfileShapeData> GetShapeRules(double maxFlangeSlopeAngle)
        {
            // Each call builds new rule objects and lists. T1 needs 12 points and T2 needs 8, so
            // no single outline can pass both point-count checks, and their order in this list
            // never changes which one matches.
            return new List<ProfileShapeData>
            {
                ShapeT1(),
                ShapeT2()
            };
        }

        /// <summary>
        /// Twelve-point T with rounded corners at points 3 and 8; each direction vector gives the
        /// expected heading of one edge in order.
        /// </summary>
        private ProfileShapeData ShapeT1()
        {
            // CheckXpoints compares every index in an entry with the entry's first index, within
            // ShapeDetectionTools.Tolerance. For example, point 11 must lie within 0.01 of point 0
            // in X, and point 8 within 0.01 of point 3. SameYindexes is empty, so no Y constraint
            // applies. FlangeChamferPointIndexes is empty as well.
            return new ProfileShapeData
            {
                ProfileShape = ProfileShape.T1,
                PolygonPointCount = 12,
                WebChamferPointIndexes = new List<int> { 3, 8 },
                FlangeChamferPointIndexes = new List<int>(),
                Orientation = OrientationEnum.Horizontal,
                DirectionVectors = new List<DirectionVectorData>
                {
                    new DirectionVectorData(0, new Vector(1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(-1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(-1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(-1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, -1, 0)),
                },
                SameXindexes = new List<List<int>>
                {
                    new List<int> { 0, 11 },
                    new List<int> { 1, 10 },
                    new List<int> { 3, 8 }
                },
                SameYindexes = new List<List<int>>(),
                HeightIdx1 = 6,
                HeightIdx2 = 11,
                WidthIdx1 = 11,
                WidthIdx2 = 0,
                WebThicknessIdx1 = 5,
                WebThicknessIdx2 = 6,
                FlangeThickness1Idx1 = 0,
                FlangeThickness1Idx2 = 1,
                Radius1Idx1 = 2,
                Radius1Idx2 = 3
            };
        }

        /// <summary>
        /// Eight-point T with no rounded corners, read in vertical orientation.
        /// </summary>
        private ProfileShapeData ShapeT2()
        {
            // The single Y entry puts point 6 first, so points 6 and 2 must share Y within 0.01.
            // Point 6 is also compared with itself, which always passes. No Radius index pair is
            // set here, unlike T1. On a match, the Vertical orientation is what ShapeDetector
            // stores in the result.
            return new ProfileShapeData
            {
                ProfileShape = ProfileShape.T2,
                PolygonPointCount = 8,
                WebChamferPointIndexes = new List<int>(),
                FlangeChamferPointIndexes = new List<int>(),
                Orientation = OrientationEnum.Vertical,
                DirectionVectors = new List<DirectionVectorData>
                {
                    new DirectionVectorData(0, new Vector(1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(-1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, -1, 0)),
                    new DirectionVectorData(0, new Vector(1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, -1, 0)),
                },
                SameXindexes = new List<List<int>>(),
                SameYindexes = new List<List<int>>
                {
                    new List<int> { 6, 2 },
                },
                HeightIdx1 = 5,
                HeightIdx2 = 0,
                WidthIdx1 = 3,
                WidthIdx2 = 5,
                WebThicknessIdx1 = 0,
                WebThicknessIdx2 = 1,
                FlangeThickness1Idx1 = 3,
                FlangeThickness1Idx2 = 4
            };
        }
    }
}
