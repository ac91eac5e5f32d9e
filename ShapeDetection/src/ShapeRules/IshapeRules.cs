/*
 * Builds fixed outline templates for eight I-profile variants, I1 to I8. Each template is a
 * ProfileShapeData that holds a point count and one axis-aligned direction entry per outline edge.
 * It also holds pairs of point indexes that must share an X or Y coordinate, plus index pairs for
 * height, width, web thickness, flange thickness and, in four variants, radii. GetShapeRules
 * stores the caller's slope angle in a field and then calls the eight private builders, which read
 * that field to tag the sloped inner flange edges. Odd-numbered variants are marked Vertical, with
 * web edges along ±y, and even-numbered ones Horizontal, with web edges along ±x. The pairs differ
 * by extra short steps: none (I1, I2), next to the sloped face at the web side (I3, I4), at the
 * flange tip (I5, I6), or both (I7, I8).
 */
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace ShapeDetection.ShapeRules
{
    /// <summary>
    /// Holds no state except the slope angle that GetShapeRules sets. Every builder creates new
    /// objects, so the returned templates are independent and can be changed without affecting
    /// later calls.
    /// </summary>
    public class IshapeRules
    {
        /// <summary>
        /// Returns a new list of eight templates in the fixed order I1, I2, I3, I4, I5, I6, I7, I8.
        /// The angle is copied into the DirectionVectorData entries as a double value, so a later
        /// call with another angle does not alter lists that were already returned.
        /// </summary>
        public List<Data.ProfileShapeData> GetShapeRules(double maxFlangeSlopeAngle)
        {
            // This assignment must run before the builders below, because each builder reads
            // flangeSlopeAngle when it creates its sloped entries. If the builders ran first, they
            // would use whatever value the previous call left behind.
            flangeSlopeAngle = maxFlangeSlopeAngle;
            // Each builder is called exactly once, so the list always has eight entries and no
            // duplicate ProfileShape values.
            return new List<Data.ProfileShapeData>
            {
                ShapeI1(),
                ShapeI2(),
                ShapeI3(),
                ShapeI4(),
                ShapeI5(),
                ShapeI6(),
                ShapeI7(),
                ShapeI8()
            };
        }

        private Data.ProfileShapeData ShapeI1()
        {
            // The empty chamfer lists show that this variant has no extra short steps.
            // PolygonPointCount, 12, equals the number of entries in DirectionVectors below, and
            // every index used in this template is below 12.
            var res = new Data.ProfileShapeData
            {
                ProfileShape = Data.ProfileShape.I1,
                PolygonPointCount = 12,
                WebChamferPointIndexes = new List<int>(),
                FlangeChamferPointIndexes = new List<int>(),
                Orientation = Data.OrientationEnum.Vertical
            };

            // All vectors are unit X or Y axis directions with Z = 0. The slope is carried only by
            // the first argument, so a sloped face still gets its nearest axis direction. Entries
            // 2, 4, 8 and 10 are the four inner flange faces. Mirror-image faces get opposite
            // signs; for example, with an angle of 5, entries 2 and 8 hold -5, entries 4 and 10
            // hold 5, and all other entries hold 0.
            res.DirectionVectors = new List<Data.DirectionVectorData>
                {
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(-flangeSlopeAngle, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(flangeSlopeAngle, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(-flangeSlopeAngle, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(flangeSlopeAngle, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                };

            // Under the edge reading above, points 0 and 7 are the bottom-left and top-left
            // corners. Points 1 and 6 are the bottom-right and top-right corners. Each pair lies
            // on a vertical outer flange tip, so the two points share X.
            var xIndexSet1 = new List<int>() { 0, 7 };
            var xIndexSet2 = new List<int>() { 1, 6 };
            res.SameXindexes = new List<List<int>> { xIndexSet1, xIndexSet2 };

            // Points 2 and 11 are where the bottom flange tips meet their sloped inner faces on
            // the right and left. Points 5 and 8 are the same places on the top flange. Each pair
            // therefore lies at one flange-thickness level and shares Y.
            var yIndexSet1 = new List<int>() { 2, 11 };
            var yIndexSet2 = new List<int>() { 5, 8 };
            res.SameYindexes = new List<List<int>> { yIndexSet1, yIndexSet2 };

            // Points 0 and 7 share X, so the distance between them is the vertical extent from the
            // bottom of the bottom flange to the top of the top flange.
            res.HeightIdx1 = 0;
            res.HeightIdx2 = 7;

            // Points 0 and 1 are joined by edge 0 along the bottom, so their distance is the
            // flange width.
            res.WidthIdx1 = 0;
            res.WidthIdx2 = 1;

            // Point 3 is the bottom of the web's right face, where edge 2 ends. Point 10 is the
            // bottom of its left face, where edge 9 ends. Their distance spans the web.
            res.WebThicknessIdx1 = 3;
            res.WebThicknessIdx2 = 10;

            // Points 0 and 11 are joined by edge 11, the left tip of the bottom flange.
            res.FlangeThickness1Idx1 = 0;
            res.FlangeThickness1Idx2 = 11;

            // Points 7 and 8 are joined by edge 7, the left tip of the top flange.
            res.FlangeThickness2Idx1 = 7;
            res.FlangeThickness2Idx2 = 8;

            return res;
        }

        /// <summary>
        /// Horizontal counterpart of I1, also with 12 points. Here the flanges stand on the left
        /// and right and the web runs along x. The sloped faces are entries 1, 3, 7 and 9, which
        /// are ±y edges, and the mirrored pairs again have opposite signs.
        /// </summary>
        private Data.ProfileShapeData ShapeI2()
        {
            var res = new Data.ProfileShapeData
            {
                ProfileShape = Data.ProfileShape.I2,
                PolygonPointCount = 12,
                WebChamferPointIndexes = new List<int>(),
                FlangeChamferPointIndexes = new List<int>(),
                Orientation = Data.OrientationEnum.Horizontal
            };

            // Traced from point 0 at the bottom-left: edge 0 crosses the left flange bottom, edge
            // 1 climbs its sloped inner face, and edge 2 runs along the web bottom. Edge 3 drops
            // down the right flange's inner face, edge 4 crosses that flange's bottom, and edge 5
            // climbs its outer face. The outline then returns across the top and down the left
            // outer face in edge 11.
            res.DirectionVectors = new List<Data.DirectionVectorData>
                {
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(flangeSlopeAngle, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(-flangeSlopeAngle, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(flangeSlopeAngle, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(-flangeSlopeAngle, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                };

            // Points 1 and 10 lie on the left flange's inner side, below and above the web. Points
            // 4 and 7 lie on the right flange's inner side. Each pair shares X.
            var xIndexSet1 = new List<int>() { 1, 10 };
            var xIndexSet2 = new List<int>() { 4, 7 };
            res.SameXindexes = new List<List<int>> { xIndexSet1, xIndexSet2 };

            // Points 0 and 5 are the bottom corners of the left and right flanges, and points 6
            // and 11 are the top corners. Each pair shares Y.
            var yIndexSet1 = new List<int>() { 0, 5 };
            var yIndexSet2 = new List<int>() { 6, 11 };
            res.SameYindexes = new List<List<int>> { yIndexSet1, yIndexSet2 };

            // In this orientation, points 0 and 5 share Y, so the height is measured along x, from
            // the left flange's outer face to the right flange's outer face.
            res.HeightIdx1 = 0;
            res.HeightIdx2 = 5;

            // Points 0 and 11 are joined by the left outer edge, so in this orientation the width
            // is measured along y.
            res.WidthIdx1 = 0;
            res.WidthIdx2 = 11;

            // Point 2 is the web's bottom-left end and point 9 is its top-left end, so their
            // distance is the web thickness measured along y.
            res.WebThicknessIdx1 = 2;
            res.WebThicknessIdx2 = 9;

            // Edge 0 and edge 4 are the bottom edges of the left and right flanges. Their lengths
            // give the two flange thicknesses.
            res.FlangeThickness1Idx1 = 0;
            res.FlangeThickness1Idx2 = 1;

            res.FlangeThickness2Idx1 = 4;
            res.FlangeThickness2Idx2 = 5;

            return res;
        }

        private Data.ProfileShapeData ShapeI3()
        {
            // WebChamferPointIndexes holds points 4 and 7 on the right side and 14 and 17 on the
            // left. These are the inner ends of the short inward and outward steps around the web.
            var res = new Data.ProfileShapeData
            {
                ProfileShape = Data.ProfileShape.I3,
                PolygonPointCount = 20,
                WebChamferPointIndexes = new List<int>() { 4, 7, 14, 17 },
                FlangeChamferPointIndexes = new List<int>(),
                Orientation = Data.OrientationEnum.Vertical
            };

            // The sloped entries are 2, 8, 12 and 18, with the same sign pattern as I1: -angle,
            // +angle, -angle, +angle. All other entries hold 0.
            res.DirectionVectors = new List<Data.DirectionVectorData>
                {
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(-flangeSlopeAngle, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(flangeSlopeAngle, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(-flangeSlopeAngle, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(flangeSlopeAngle, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                };

            // Besides the outer corner pairs (0 with 11, 1 with 10), points 3 and 8 lie on the
            // right side at the start of the lower short rise and the end of the upper one, so
            // they share X. Points 13 and 18 are the matching left-side points.
            var xIndexSet1 = new List<int>() { 0, 11 };
            var xIndexSet2 = new List<int>() { 1, 10 };
            var xIndexSet3 = new List<int>() { 3, 8 };
            var xIndexSet4 = new List<int>() { 13, 18 };
            res.SameXindexes = new List<List<int>> { xIndexSet1, xIndexSet2, xIndexSet3, xIndexSet4 };

            // The four pairs mirror each other across the web. For example, points 4 and 17 are
            // the inner corners of the lower steps on the right and left sides, so both sit at the
            // same height.
            var yIndexSet1 = new List<int>() { 2, 19 };
            var yIndexSet2 = new List<int>() { 4, 17 };
            var yIndexSet3 = new List<int>() { 7, 14 };
            var yIndexSet4 = new List<int>() { 9, 12 };
            res.SameYindexes = new List<List<int>> { yIndexSet1, yIndexSet2, yIndexSet3, yIndexSet4 };

            res.HeightIdx1 = 0;
            res.HeightIdx2 = 11;

            res.WidthIdx1 = 0;
            res.WidthIdx2 = 1;

            // Points 5 and 16 are the bottom ends of the web faces. They share Y because each is
            // reached by a ±x step from points 4 and 17, which are listed as sharing Y.
            res.WebThicknessIdx1 = 5;
            res.WebThicknessIdx2 = 16;

            res.FlangeThickness1Idx1 = 0;
            res.FlangeThickness1Idx2 = 19;

            res.FlangeThickness2Idx1 = 11;
            res.FlangeThickness2Idx2 = 12;

            // Radius1 spans edge 3, the short +y rise right after the lower right sloped face and
            // before the inward step.
            res.Radius1Idx1 = 3;
            res.Radius1Idx2 = 4;            

            return res;
        }

        /// <summary>
        /// Horizontal counterpart of I3, also with 20 points. Web edges run along x: edge 4 is the
        /// web bottom and edge 14 is the web top. Each web end is reached through a short +x or -x
        /// step and a short ±y step, and those steps are the chamfer points 3, 6, 13 and 16.
        /// </summary>
        private Data.ProfileShapeData ShapeI4()
        {
            var res = new Data.ProfileShapeData
            {
                ProfileShape = Data.ProfileShape.I4,
                PolygonPointCount = 20,
                WebChamferPointIndexes = new List<int>() { 3, 6, 13, 16 },
                FlangeChamferPointIndexes = new List<int>(),
                Orientation = Data.OrientationEnum.Horizontal
            };

            // The sloped entries are 1, 7, 11 and 17. Each is a ±y edge on a flange's inner face.
            // The signs follow the I2 pattern: +, -, + and -.
            res.DirectionVectors = new List<Data.DirectionVectorData>
                {
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(flangeSlopeAngle, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(-flangeSlopeAngle, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(flangeSlopeAngle, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(-flangeSlopeAngle, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                };

            // Each pair holds one point below the web and one above it, both on the same inner
            // flange side or at the same step. For example, points 3 and 16 are the left ends of
            // the lower and upper short steps next to the web.
            var xIndexSet1 = new List<int>() { 1, 18 };
            var xIndexSet2 = new List<int>() { 3, 16 };
            var xIndexSet3 = new List<int>() { 6, 13 };
            var xIndexSet4 = new List<int>() { 8, 11 };
            res.SameXindexes = new List<List<int>> { xIndexSet1, xIndexSet2, xIndexSet3, xIndexSet4 };

            // Points 0 and 9 are the bottom corners of the outer flanges. Points 2 and 7 are the
            // tops of the two lower sloped faces, where the short steps begin.
            var yIndexSet1 = new List<int>() { 0, 9 };
            var yIndexSet2 = new List<int>() { 2, 7 };
            var yIndexSet3 = new List<int>() { 11, 18 };
            var yIndexSet4 = new List<int>() { 12, 17 };
            res.SameYindexes = new List<List<int>> { yIndexSet1, yIndexSet2, yIndexSet3, yIndexSet4 };

            res.HeightIdx1 = 0;
            res.HeightIdx2 = 9;

            res.WidthIdx1 = 0;
            res.WidthIdx2 = 19;

            // Point 4 is the web's bottom-left end and point 15 its top-left end, so their
            // distance is the web thickness measured along y.
            res.WebThicknessIdx1 = 4;
            res.WebThicknessIdx2 = 15;

            res.FlangeThickness1Idx1 = 0;
            res.FlangeThickness1Idx2 = 1;

            res.FlangeThickness2Idx1 = 8;
            res.FlangeThickness2Idx2 = 9;

            // Radius1 spans edge 2, the short +x step right after the lower left sloped face. This
            // plays the same role as edge 3 in I3, but turned into this orientation.
            res.Radius1Idx1 = 2;
            res.Radius1Idx2 = 3;

            return res;
        }

        private Data.ProfileShapeData ShapeI5()
        {
            var res = new Data.ProfileShapeData
            {
                ProfileShape = Data.ProfileShape.I5,
                PolygonPointCount = 20,
                WebChamferPointIndexes = new List<int>(),
                FlangeChamferPointIndexes = new List<int>() { 3, 8, 13, 18 },
                Orientation = Data.OrientationEnum.Vertical
            };

            // The sloped entries are 4, 6, 14 and 16. They keep the -, +, -, + sign order used in
            // I1 and I3.
            res.DirectionVectors = new List<Data.DirectionVectorData>
                {
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(-flangeSlopeAngle, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(flangeSlopeAngle, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(-flangeSlopeAngle, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(flangeSlopeAngle, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                };

            // Points 3 and 8 are where the lower and upper right flange-tip steps meet the sloped
            // faces. Points 13 and 18 are the left-side equivalents. Each pair shares X.
            var xIndexSet1 = new List<int>() { 0, 11 };
            var xIndexSet2 = new List<int>() { 1, 10 };
            var xIndexSet3 = new List<int>() { 3, 8 };
            var xIndexSet4 = new List<int>() { 13, 18 };
            res.SameXindexes = new List<List<int>> { xIndexSet1, xIndexSet2, xIndexSet3, xIndexSet4 };

            // Each pair mirrors across the web. For example, points 3 and 18 are the right and
            // left ends of the sloped inner face of the bottom flange.
            var yIndexSet1 = new List<int>() { 3, 18 };
            var yIndexSet2 = new List<int>() { 5, 16 };
            var yIndexSet3 = new List<int>() { 6, 15 };
            var yIndexSet4 = new List<int>() { 8, 13 };
            res.SameYindexes = new List<List<int>> { yIndexSet1, yIndexSet2, yIndexSet3, yIndexSet4 };

            res.HeightIdx1 = 0;
            res.HeightIdx2 = 11;

            res.WidthIdx1 = 0;
            res.WidthIdx2 = 1;

            // Points 5 and 16 are the bottom ends of the right and left web faces.
            res.WebThicknessIdx1 = 5;
            res.WebThicknessIdx2 = 16;

            res.FlangeThickness1Idx1 = 0;
            res.FlangeThickness1Idx2 = 19;

            res.FlangeThickness2Idx1 = 11;
            res.FlangeThickness2Idx2 = 12;

            // Radius2 is taken from the chamfer edge from 2 to 3 at the flange tip, which is unlike
            // I3, where the radius sits at the web.
            res.Radius2Idx1 = 2;
            res.Radius2Idx2 = 3;

            return res;
        }

        /// <summary>
        /// Horizontal counterpart of I5, also with 20 points. The flange-tip steps here are edges
        /// 1, 2 and their mirrors. The sloped faces are ±y entries 3, 5, 13 and 15, and the web
        /// bottom and top are edges 4 and 14.
        /// </summary>
        private Data.ProfileShapeData ShapeI6()
        {
            var res = new Data.ProfileShapeData
            {
                ProfileShape = Data.ProfileShape.I6,
                PolygonPointCount = 20,
                WebChamferPointIndexes = new List<int>(),
                FlangeChamferPointIndexes = new List<int>() { 2, 7, 12, 17 },
                Orientation = Data.OrientationEnum.Horizontal
            };

            // The sloped entries are 3, 5, 13 and 15, in the order +, -, +, -.
            res.DirectionVectors = new List<Data.DirectionVectorData>
                {
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(flangeSlopeAngle, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(-flangeSlopeAngle, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(flangeSlopeAngle, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(-flangeSlopeAngle, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                };

            // The X and Y index sets have the same numbers as in I4. In this outline, however, the
            // flange-tip steps sit on the outer side of the sloped faces, not on the web side.
            var xIndexSet1 = new List<int>() { 1, 18 };
            var xIndexSet2 = new List<int>() { 3, 16 };
            var xIndexSet3 = new List<int>() { 6, 13 };
            var xIndexSet4 = new List<int>() { 8, 11 };
            res.SameXindexes = new List<List<int>> { xIndexSet1, xIndexSet2, xIndexSet3, xIndexSet4 };

            var yIndexSet1 = new List<int>() { 0, 9 };
            var yIndexSet2 = new List<int>() { 2, 7 };
            var yIndexSet3 = new List<int>() { 11, 18 };
            var yIndexSet4 = new List<int>() { 12, 17 };
            res.SameYindexes = new List<List<int>> { yIndexSet1, yIndexSet2, yIndexSet3, yIndexSet4 };

            res.HeightIdx1 = 0;
            res.HeightIdx2 = 9;

            res.WidthIdx1 = 0;
            res.WidthIdx2 = 19;

            res.WebThicknessIdx1 = 4;
            res.WebThicknessIdx2 = 15;

            res.FlangeThickness1Idx1 = 0;
            res.FlangeThickness1Idx2 = 1;

            res.FlangeThickness2Idx1 = 8;
            res.FlangeThickness2Idx2 = 9;

            // Radius2 spans edge 2, the short +x step from point 2, which is listed as a flange
            // chamfer point, to point 3, where the lower left sloped face begins.
            res.Radius2Idx1 = 2;
            res.Radius2Idx2 = 3;

            return res;
        }

        private Data.ProfileShapeData ShapeI7()
        {
            var res = new Data.ProfileShapeData
            {
                ProfileShape = Data.ProfileShape.I7,
                PolygonPointCount = 28,
                WebChamferPointIndexes = new List<int>() { 6, 9, 20, 23 },
                FlangeChamferPointIndexes = new List<int>() { 3, 12, 17, 26 },
                Orientation = Data.OrientationEnum.Vertical
            };

            // The sloped entries are 4, 10, 18 and 24, with the -, +, -, + sign order of the other
            // vertical variants.
            res.DirectionVectors = new List<Data.DirectionVectorData>
                {
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(-flangeSlopeAngle, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(flangeSlopeAngle, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(-flangeSlopeAngle, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(flangeSlopeAngle, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                };

            // This template has eight X sets, more than the other variants. Points 4 and 11 are
            // where the lower right sloped face starts and the upper right one ends, and points 18
            // and 25 are the left-side equivalents.
            var xIndexSet1 = new List<int>() { 0, 15 };
            var xIndexSet2 = new List<int>() { 1, 14 };
            var xIndexSet3 = new List<int>() { 3, 12 };
            var xIndexSet4 = new List<int>() { 6, 9 };
            var xIndexSet5 = new List<int>() { 17, 26 };
            var xIndexSet6 = new List<int>() { 20, 23 };
            var xIndexSet7 = new List<int>() { 4, 11 };
            var xIndexSet8 = new List<int>() { 18, 25 };
            res.SameXindexes = new List<List<int>> { xIndexSet1, xIndexSet2, xIndexSet3, xIndexSet4, xIndexSet5, xIndexSet6, xIndexSet7, xIndexSet8 };

            // Each of the eight pairs joins a right-side point to its mirror on the left side at
            // the same height. For example, points 7 and 22 are the bottom ends of the right and
            // left web faces.
            var yIndexSet1 = new List<int>() { 2, 27 };
            var yIndexSet2 = new List<int>() { 4, 25 };
            var yIndexSet3 = new List<int>() { 6, 23 };
            var yIndexSet4 = new List<int>() { 7, 22 };
            var yIndexSet5 = new List<int>() { 8, 21 };
            var yIndexSet6 = new List<int>() { 9, 20 };
            var yIndexSet7 = new List<int>() { 11, 18 };
            var yIndexSet8 = new List<int>() { 13, 16 };
            res.SameYindexes = new List<List<int>> { yIndexSet1, yIndexSet2, yIndexSet3, yIndexSet4, yIndexSet5, yIndexSet6, yIndexSet7, yIndexSet8 };

            res.HeightIdx1 = 0;
            res.HeightIdx2 = 15;

            res.WidthIdx1 = 0;
            res.WidthIdx2 = 1;

            // Points 7 and 22 are the bottom ends of the web faces, which puts the web edges at 7
            // and 21.
            res.WebThicknessIdx1 = 7;
            res.WebThicknessIdx2 = 22;

            res.FlangeThickness1Idx1 = 0;
            res.FlangeThickness1Idx2 = 27;

            res.FlangeThickness2Idx1 = 15;
            res.FlangeThickness2Idx2 = 16;

            // Radius1 spans edge 5, the short +y rise right after sloped face 4 on the web side.
            // This matches the position Radius1 has in I3.
            res.Radius1Idx1 = 5;
            res.Radius1Idx2 = 6;

            // Radius2 spans edge 3, the short +y rise between the flange-tip inward step (edge 2)
            // and sloped face 4.
            res.Radius2Idx1 = 3;
            res.Radius2Idx2 = 4;

            return res;
        }

        /// <summary>
        /// Horizontal counterpart of I7, also with 28 points. The left bottom corner region runs:
        /// tip steps 1 and 2, sloped face 3, web-side steps 4 and 5, and web bottom 6. The
        /// remaining corners mirror this, and the web top is edge 20.
        /// </summary>
        private Data.ProfileShapeData ShapeI8()
        {
            var res = new Data.ProfileShapeData
            {
                ProfileShape = Data.ProfileShape.I8,
                PolygonPointCount = 28,
                WebChamferPointIndexes = new List<int>() { 5, 8, 19, 22 },
                FlangeChamferPointIndexes = new List<int>() { 2, 11, 16, 25 },
                Orientation = Data.OrientationEnum.Horizontal
            };

            // The sloped entries are 3, 9, 17 and 23, all ±y edges, in the order +, -, +, -.
            res.DirectionVectors = new List<Data.DirectionVectorData>
                {
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(flangeSlopeAngle, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(-flangeSlopeAngle, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(flangeSlopeAngle, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(-flangeSlopeAngle, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, 1.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(-1.000, 0.000, 0.000)),
                    new Data.DirectionVectorData(0, new Vector(0.000, -1.000, 0.000)),
                };

            // Each pair joins a point below the web to its mirror above the web at the same X. For
            // example, points 6 and 21 are the web's bottom-left and top-left ends.
            var xIndexSet1 = new List<int>() { 1, 26 };
            var xIndexSet2 = new List<int>() { 3, 24 };
            var xIndexSet3 = new List<int>() { 5, 22 };
            var xIndexSet4 = new List<int>() { 6, 21 };
            var xIndexSet5 = new List<int>() { 7, 20 };
            var xIndexSet6 = new List<int>() { 8, 19 };
            var xIndexSet7 = new List<int>() { 10, 17 };
            var xIndexSet8 = new List<int>() { 12, 15 };
            res.SameXindexes = new List<List<int>> { xIndexSet1, xIndexSet2, xIndexSet3, xIndexSet4, xIndexSet5, xIndexSet6, xIndexSet7, xIndexSet8 };

            // Unlike the vertical variants, these pairs join left-flange points to their mirrors
            // on the right flange. For example, points 1 and 12 are where the tip steps meet the
            // outer bottom edges on both sides.
            var yIndexSet1 = new List<int>() { 1, 12 };
            var yIndexSet2 = new List<int>() { 3, 10 };
            var yIndexSet3 = new List<int>() { 5, 8 };
            var yIndexSet4 = new List<int>() { 4, 9 };
            var yIndexSet5 = new List<int>() { 19, 22 };
            var yIndexSet6 = new List<int>() { 17, 24 };
            var yIndexSet7 = new List<int>() { 15, 26 };
            var yIndexSet8 = new List<int>() { 18, 23 };
            res.SameYindexes = new List<List<int>> { yIndexSet1, yIndexSet2, yIndexSet3, yIndexSet4, yIndexSet5, yIndexSet6, yIndexSet7, yIndexSet8 };

            // Points 0 and 13 share Y as the bottom corners of the left and right flanges, so the
            // height runs along x, as in the other horizontal variants.
            res.HeightIdx1 = 0;
            res.HeightIdx2 = 13;

            res.WidthIdx1 = 0;
            res.WidthIdx2 = 27;

            res.WebThicknessIdx1 = 6;
            res.WebThicknessIdx2 = 21;

            res.FlangeThickness1Idx1 = 0;
            res.FlangeThickness1Idx2 = 1;

            res.FlangeThickness2Idx1 = 12;
            res.FlangeThickness2Idx2 = 13;

            // Radius1 spans edge 4, the short +x step right after sloped face 3 on the web side.
            // This matches I4's choice of edge 2.
            res.Radius1Idx1 = 4;
            res.Radius1Idx2 = 5;

            // Radius2 spans edge 1, the short +y rise at the left flange tip that comes before the
            // tip step (edge 2) and the sloped face (edge 3).
            res.Radius2Idx1 = 1;
            res.Radius2Idx2 = 2;

            return res;
        }

        /// <summary>
        /// Shared by all eight builders and overwritten by every GetShapeRules call before the
        /// builders run. The value passed in decides the magnitude of every nonzero angle in the
        /// returned templates.
        /// </summary>
        private double flangeSlopeAngle = 0.8;
    }
}
