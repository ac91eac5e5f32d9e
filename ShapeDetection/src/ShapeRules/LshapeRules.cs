/*
 * Supplies the matching templates for four L-section outlines. Each template is a ProfileShapeData
 * giving the number of polygon points, a unit axis direction at each point in turn, the chamfer
 * points, and the point pairs that give height, width, thicknesses and radii. GetShapeRules stores
 * the slope value and returns the four templates in L1-to-L4 order, building new objects on every
 * call. In every template the direction list has exactly PolygonPointCount entries and every index
 * is below that count, so a change to an outline must renumber all of its index fields together.
 */
using ShapeDetection.Data;
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace ShapeDetection.ShapeRules
{
    public class LshapeRules
    {
        /// <summary>
        /// Overwritten by each GetShapeRules call with its argument, so it holds the value passed
        /// most recently.
        /// </summary>
        private double flangeSlopeAngle;

        /// <summary>
        /// ProfileShapeRules calls this with 1. Because each call builds a new list of new objects,
        /// a caller can append or change the result without affecting later calls.
        /// </summary>
        public List<ProfileShapeData> GetShapeRules(double maxFlangeSlopeAngle)
        {
            flangeSlopeAngle = maxFlangeSlopeAngle;
            return new List<ProfileShapeData> { ShapeL1(), ShapeL2(), ShapeL3(), ShapeL4() };
        }

        /// <summary>
        /// Plainest L: six points and no chamfers. The directions run +X, +Y, -X, +Y, -X, -Y, so
        /// width is read from the first step (points 0 and 1) and height closes back from point 5
        /// to point 0. The first flange thickness is read from the +Y step at points 1 and 2.
        /// </summary>
        private ProfileShapeData ShapeL1()
        {
            // Web thickness and the second flange thickness read the same pair, points 4 and 5,
            // here and in every other L template.
            return new ProfileShapeData
            {
                ProfileShape = ProfileShape.L1,
                PolygonPointCount = 6,

                WebChamferPointIndexes = new List<int>(),
                FlangeChamferPointIndexes = new List<int>(),

                Orientation = OrientationEnum.Vertical,

                DirectionVectors = new List<DirectionVectorData>
                {
                    new DirectionVectorData (0, new Vector (1, 0, 0)),
                    new DirectionVectorData (0, new Vector (0, 1, 0)),
                    new DirectionVectorData (0, new Vector (-1, 0, 0)),
                    new DirectionVectorData (0, new Vector (0, 1, 0)),
                    new DirectionVectorData (0, new Vector (-1, 0, 0)),
                    new DirectionVectorData (0, new Vector (0, -1, 0))
                },

                SameXindexes = new List<List<int>>(),

                SameYindexes = new List<List<int>>(),

                HeightIdx1 = 0,
                HeightIdx2 = 5,

                WidthIdx1 = 0,
                WidthIdx2 = 1,

                FlangeThickness1Idx1 = 1,
                FlangeThickness1Idx2 = 2,

                FlangeThickness2Idx1 = 4,
                FlangeThickness2Idx2 = 5,

                WebThicknessIdx1 = 4,
                WebThicknessIdx2 = 5
            };
        }

        /// <summary>
        /// Twelve points: the single +Y, -X turn of L1 becomes a longer alternating run, with
        /// chamfer point 6 on the web and points 3 and 9 on the flange. Radius1 uses points 5 and
        /// 6, ending on web chamfer 6. Radius2 uses points 3 and 4, starting on flange chamfer 3.
        /// Height still ends at the last point, 11.
        /// </summary>
        private ProfileShapeData ShapeL2()
        {
            return new ProfileShapeData
            {
                ProfileShape = ProfileShape.L2,
                PolygonPointCount = 12,

                WebChamferPointIndexes = new List<int> { 6 },
                FlangeChamferPointIndexes = new List<int> { 3, 9 },

                Orientation = OrientationEnum.Vertical,

                DirectionVectors = new List<DirectionVectorData>
                {
                    new DirectionVectorData (0, new Vector (1, 0, 0)),
                    new DirectionVectorData (0, new Vector (0, 1, 0)),
                    new DirectionVectorData (0, new Vector (-1, 0, 0)),
                    new DirectionVectorData (0, new Vector (0, 1, 0)),
                    new DirectionVectorData (0, new Vector (-1, 0, 0)),
                    new DirectionVectorData (0, new Vector (0, 1, 0)),
                    new DirectionVectorData (0, new Vector (-1, 0, 0)),
                    new DirectionVectorData (0, new Vector (0, 1, 0)),
                    new DirectionVectorData (0, new Vector (-1, 0, 0)),
                    new DirectionVectorData (0, new Vector (0, 1, 0)),
                    new DirectionVectorData (0, new Vector (-1, 0, 0)),
                    new DirectionVectorData (0, new Vector (0, -1, 0))
                },

                SameXindexes = new List<List<int>>(),

                SameYindexes = new List<List<int>>(),

                HeightIdx1 = 0,
                HeightIdx2 = 11,

                WidthIdx1 = 0,
                WidthIdx2 = 1,

                FlangeThickness1Idx1 = 1,
                FlangeThickness1Idx2 = 2,

                FlangeThickness2Idx1 = 10,
                FlangeThickness2Idx2 = 11,

                WebThicknessIdx1 = 10,
                WebThicknessIdx2 = 11,

                Radius1Idx1 = 5,
                Radius1Idx2 = 6,

                Radius2Idx1 = 3,
                Radius2Idx2 = 4
            };
        }

        /// <summary>
        /// Like L2 without the web chamfer, so it has ten points and the final pair moves from
        /// 10–11 to 8–9. Only Radius2 is set, on points 3 and 4 beside flange chamfer 3. Across the
        /// four templates, Radius1 appears only with a web chamfer and Radius2 only with a flange
        /// chamfer.
        /// </summary>
        private ProfileShapeData ShapeL3()
        {
            return new ProfileShapeData
            {
                ProfileShape = ProfileShape.L3,
                PolygonPointCount = 10,

                WebChamferPointIndexes = new List<int>(),
                FlangeChamferPointIndexes = new List<int> { 3, 7 },

                Orientation = OrientationEnum.Vertical,

                DirectionVectors = new List<DirectionVectorData>
                {
                    new DirectionVectorData (0, new Vector (1, 0, 0)),
                    new DirectionVectorData (0, new Vector (0, 1, 0)),
                    new DirectionVectorData (0, new Vector (-1, 0, 0)),
                    new DirectionVectorData (0, new Vector (0, 1, 0)),
                    new DirectionVectorData (0, new Vector (-1, 0, 0)),
                    new DirectionVectorData (0, new Vector (0, 1, 0)),
                    new DirectionVectorData (0, new Vector (-1, 0, 0)),
                    new DirectionVectorData (0, new Vector (0, 1, 0)),
                    new DirectionVectorData (0, new Vector (-1, 0, 0)),
                    new DirectionVectorData (0, new Vector (0, -1, 0))
                },

                SameXindexes = new List<List<int>>(),

                SameYindexes = new List<List<int>>(),

                HeightIdx1 = 0,
                HeightIdx2 = 9,

                WidthIdx1 = 0,
                WidthIdx2 = 1,

                FlangeThickness1Idx1 = 1,
                FlangeThickness1Idx2 = 2,

                FlangeThickness2Idx1 = 8,
                FlangeThickness2Idx2 = 9,

                WebThicknessIdx1 = 8,
                WebThicknessIdx2 = 9,

                Radius2Idx1 = 3,
                Radius2Idx2 = 4
            };
        }

        /// <summary>
        /// Eight points with one web chamfer at point 4 and no flange chamfer, so only Radius1 is
        /// set, on points 3 and 4. Points 6 and 7, the last step before the outline closes, give
        /// web thickness, the second flange thickness and the height end.
        /// </summary>
        private ProfileShapeData ShapeL4()
        {
            return new ProfileShapeData
            {
                ProfileShape = ProfileShape.L4,
                PolygonPointCount = 8,

                WebChamferPointIndexes = new List<int> { 4 },
                FlangeChamferPointIndexes = new List<int>(),

                Orientation = OrientationEnum.Vertical,

                DirectionVectors = new List<DirectionVectorData>
                {
                    new DirectionVectorData (0, new Vector (1, 0, 0)),
                    new DirectionVectorData (0, new Vector (0, 1, 0)),
                    new DirectionVectorData (0, new Vector (-1, 0, 0)),
                    new DirectionVectorData (0, new Vector (0, 1, 0)),
                    new DirectionVectorData (0, new Vector (-1, 0, 0)),
                    new DirectionVectorData (0, new Vector (0, 1, 0)),
                    new DirectionVectorData (0, new Vector (-1, 0, 0)),
                    new DirectionVectorData (0, new Vector (0, -1, 0))
                },

                SameXindexes = new List<List<int>>(),

                SameYindexes = new List<List<int>>(),

                HeightIdx1 = 0,
                HeightIdx2 = 7,

                WidthIdx1 = 0,
                WidthIdx2 = 1,

                WebThicknessIdx1 = 6,
                WebThicknessIdx2 = 7,

                FlangeThickness1Idx1 = 1,
                FlangeThickness1Idx2 = 2,

                FlangeThickness2Idx1 = 6,
                FlangeThickness2Idx2 = 7,

                Radius1Idx1 = 3,
                Radius1Idx2 = 4
            };
        }
    }
}
