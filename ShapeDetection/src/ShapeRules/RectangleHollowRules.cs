/*
 * Defines two twelve-point outline templates for a rectangle with a stepped cut at each of its
 * four corners, marked as flange chamfers. Both follow the same turn pattern: RectangleHollow2's
 * direction list is RectangleHollow1's started at that template's point 10. As a result, every
 * index in the second template is the first template's index plus 2, modulo 12. GetShapeRules
 * builds new objects on each call.
 */
using System.Collections.Generic;
using ShapeDetection.Data;
using Tekla.Structures.Geometry3d;

namespace ShapeDetection.ShapeRules
{
    public class RectangleHollowRules
    {
        public List<ProfileShapeData> GetShapeRules()
        {
            return new List<ProfileShapeData> { RectangleHollow1(), RectangleHollow2() };
        }

        private ProfileShapeData RectangleHollow1()
        {
            var profileShape = new ProfileShapeData
            {
                ProfileShape = ProfileShape.RectangleHollow1,
                PolygonPointCount = 12,

                WebChamferPointIndexes = new List<int>()
            };

            // The four chamfer points are the ones tied together below. Points 2 and 5 share X, 8
            // and 11 share X, 2 and 11 share Y, and 5 and 8 share Y, so the four must be the
            // corners of one axis-aligned rectangle.
            profileShape.FlangeChamferPointIndexes = new List<int> { 2, 5, 8, 11 };

            profileShape.Orientation = OrientationEnum.Vertical;

            profileShape.DirectionVectors = new List<DirectionVectorData>
            {
                new DirectionVectorData (0, new Vector (1, 0, 0)),
                new DirectionVectorData (0, new Vector (0, 1, 0)),
                new DirectionVectorData (0, new Vector (1, 0, 0)),
                new DirectionVectorData (0, new Vector (0, 1, 0)),
                new DirectionVectorData (0, new Vector (-1, 0, 0)),
                new DirectionVectorData (0, new Vector (0, 1, 0)),
                new DirectionVectorData (0, new Vector (-1, 0, 0)),
                new DirectionVectorData (0, new Vector (0, -1, 0)),
                new DirectionVectorData (0, new Vector (-1, 0, 0)),
                new DirectionVectorData (0, new Vector (0, -1, 0)),
                new DirectionVectorData (0, new Vector (1, 0, 0)),
                new DirectionVectorData (0, new Vector (0, -1, 0))
            };

            var sameXindexes1 = new List<int> { 2, 5 };
            var sameXindexes2 = new List<int> { 8, 11 };
            profileShape.SameXindexes = new List<List<int>> { sameXindexes1, sameXindexes2 };

            var sameYindexes1 = new List<int> { 2, 11 };
            var sameYindexes2 = new List<int> { 5, 8 };
            profileShape.SameYindexes = new List<List<int>> { sameYindexes1, sameYindexes2 };

            // Point 7 lies three +Y steps past point 0, which gives the height. Point 10 lies
            // three -X steps past point 3, which gives the width.
            profileShape.HeightIdx1 = 0;
            profileShape.HeightIdx2 = 7;

            profileShape.WidthIdx1 = 3;
            profileShape.WidthIdx2 = 10;

            return profileShape;
        }

        private ProfileShapeData RectangleHollow2()
        {
            var profileShape = new ProfileShapeData
            {
                ProfileShape = ProfileShape.RectangleHollow2,
                PolygonPointCount = 12,

                WebChamferPointIndexes = new List<int>()
            };

            // Shifting RectangleHollow1 by two turns its chamfers 2, 5, 8 and 11 into 4, 7, 10 and
            // 1, since 11 + 2 wraps to 1. Its height pair 0–7 becomes 2–9, and its width pair 3–10
            // becomes 5–0.
            profileShape.FlangeChamferPointIndexes = new List<int> { 1, 4, 7, 10 };

            profileShape.Orientation = OrientationEnum.Vertical;

            profileShape.DirectionVectors = new List<DirectionVectorData>
            {
                new DirectionVectorData (0, new Vector (1, 0, 0)),
                new DirectionVectorData (0, new Vector (0, -1, 0)),
                new DirectionVectorData (0, new Vector (1, 0, 0)),
                new DirectionVectorData (0, new Vector (0, 1, 0)),
                new DirectionVectorData (0, new Vector (1, 0, 0)),
                new DirectionVectorData (0, new Vector (0, 1, 0)),
                new DirectionVectorData (0, new Vector (-1, 0, 0)),
                new DirectionVectorData (0, new Vector (0, 1, 0)),
                new DirectionVectorData (0, new Vector (-1, 0, 0)),
                new DirectionVectorData (0, new Vector (0, -1, 0)),
                new DirectionVectorData (0, new Vector (-1, 0, 0)),
                new DirectionVectorData (0, new Vector (0, -1, 0))
            };

            // These are RectangleHollow1's groups shifted the same way: {2,5} becomes {4,7},
            // {8,11} becomes {10,1}, and likewise for Y.
            var sameXindexes1 = new List<int> { 1, 10 };
            var sameXindexes2 = new List<int> { 4, 7 };
            profileShape.SameXindexes = new List<List<int>> { sameXindexes1, sameXindexes2 };

            var sameYindexes1 = new List<int> { 1, 4 };
            var sameYindexes2 = new List<int> { 7, 10 };
            profileShape.SameYindexes = new List<List<int>> { sameYindexes1, sameYindexes2 };

            profileShape.HeightIdx1 = 2;
            profileShape.HeightIdx2 = 9;

            profileShape.WidthIdx1 = 0;
            profileShape.WidthIdx2 = 5;

            return profileShape;
        }
    }
}
