/*
 * Defines the single four-point template for an axis-aligned rectangle with no chamfers, returned
 * in a new list on each call.
 */
using System.Collections.Generic;
using ShapeDetection.Data;
using Tekla.Structures.Geometry3d;

namespace ShapeDetection.ShapeRules
{
    public class RectangleRules
    {
        public List<ProfileShapeData> GetShapeRules()
        {
            return new List<ProfileShapeData> { Rectangle() };
        }

        private ProfileShapeData Rectangle()
        {
            var profileShape = new ProfileShapeData
            {
                ProfileShape = ProfileShape.Rectangle,
                PolygonPointCount = 4,

                WebChamferPointIndexes = new List<int>(),
                FlangeChamferPointIndexes = new List<int>(),

                Orientation = OrientationEnum.Vertical
            };

            profileShape.DirectionVectors = new List<DirectionVectorData>
            {
                new DirectionVectorData (0, new Vector (1, 0, 0)),
                new DirectionVectorData (0, new Vector (0, 1, 0)),
                new DirectionVectorData (0, new Vector (-1, 0, 0)),
                new DirectionVectorData (0, new Vector (0, -1, 0))
            };

            // Reading direction i as the step from point i to the next, these groups follow from
            // the turns. The +X step keeps points 0 and 1 on one Y, the +Y step keeps points 1 and
            // 2 on one X, and so on. For a 200 by 100 rectangle starting at (0,0), width spans
            // (0,0) to (200,0) and height spans (0,0) to (0,100).
            var sameXindexes1 = new List<int> { 0, 3 };
            var sameXindexes2 = new List<int> { 1, 2 };
            profileShape.SameXindexes = new List<List<int>> { sameXindexes1, sameXindexes2 };

            var sameYindexes1 = new List<int> { 0, 1 };
            var sameYindexes2 = new List<int> { 2, 3 };
            profileShape.SameYindexes = new List<List<int>> { sameYindexes1, sameYindexes2 };

            profileShape.HeightIdx1 = 0;
            profileShape.HeightIdx2 = 3;

            profileShape.WidthIdx1 = 0;
            profileShape.WidthIdx2 = 1;

            return profileShape;
        }
    }
}
