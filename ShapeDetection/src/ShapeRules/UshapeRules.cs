/*
 * Builds the recognition rules for six channel outlines, U1 to U6. Each rule is a ProfileShapeData
 * that gives a point count, one direction vector per edge paired with a slope value, point pairs
 * that must share X or Y, and the point pairs used to measure height, width, thicknesses and
 * radii. GetShapeRules stores the slope angle in a field and then calls each builder in turn. The
 * builders for U1 to U4 read that field for their sloped edges, so the field is the only state
 * shared between the public entry point and the private builders.
 */
using System.Collections.Generic;
using ShapeDetection.Data;
using Tekla.Structures.Geometry3d;

namespace ShapeDetection.ShapeRules
{
    /// <summary>
    /// Recognition rules for channel-shaped (U) profiles. Each rule describes one outline variant
    /// by its point count, edge directions and the point pairs used for measuring.
    /// </summary>
    public class UshapeRules
    {
        /// <summary>
        /// Written only by GetShapeRules and read by ShapeU1 to ShapeU4. ShapeU5 uses 0 on every
        /// edge and ShapeU6 uses a fixed 0.08, so neither of them depends on this field.
        /// </summary>
        private double flangeSlopeAngle;

        /// <summary>
        /// The field must be set before the shape methods run, because they read it while building
        /// their direction lists. Each call builds new rule objects that hold the angle passed in
        /// on that call.
        /// </summary>
        public List<ProfileShapeData> GetShapeRules(double maxFlangeSlopeAngle)
        {
            // Any rule built before this assignment would get the value left over from the
            // previous call, or 0 on the first call. In that case the sloped edges would carry a
            // slope value of 0, the same as every straight edge.
            flangeSlopeAngle = maxFlangeSlopeAngle;

            // The list order is fixed as U1 to U6. Every call builds new rule objects and new
            // lists, so if a caller edits a returned rule, the rules from later calls are not
            // affected.
            return new List<ProfileShapeData>()
            {
                ShapeU1(), ShapeU2(), ShapeU3(), ShapeU4(), ShapeU5(), ShapeU6()
            };
        }

        /// <summary>
        /// Vertical channel with 12 points and sloped inner flange faces. The outline starts at the
        /// bottom-left corner and runs counter-clockwise. The last edge goes straight down, so
        /// point 11 is the top-left corner.
        /// </summary>
        private ProfileShapeData ShapeU1()
        {
            // Index lists and direction vectors refer to points counted from the normalised start
            // point, so changing the start rule breaks every index here.
            return new ProfileShapeData()
            {
                ProfileShape = ProfileShape.U1,
                PolygonPointCount = 12,
                WebChamferPointIndexes = new List<int>() { 4, 7 },
                FlangeChamferPointIndexes = new List<int>() { },
                Orientation = OrientationEnum.Vertical,
                DirectionVectors = new List<DirectionVectorData>()
                {
                    new DirectionVectorData(0, new Vector(1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(-flangeSlopeAngle, new Vector(-1, 0, 0)),
                    new DirectionVectorData( 0, new Vector(0, 1, 0)),
                    new DirectionVectorData( 0, new Vector(-1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(flangeSlopeAngle, new Vector(1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(-1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, -1, 0))
                },

                SameXindexes = new List<List<int>>() { new List<int>() { 1, 10 }, new List<int>() { 3, 8 } },
                SameYindexes = new List<List<int>>() { },


                HeightIdx1 = 0,
                HeightIdx2 = 11,
                
                WidthIdx1 = 0, 
                WidthIdx2 = 1,

                WebThicknessIdx1 = 5,

                FlangeThickness1Idx1 = 1,
                FlangeThickness1Idx2 = 2,

                FlangeThickness2Idx1 = 9,
                FlangeThickness2Idx2 = 10,

                Radius1Idx1 = 3,
                Radius1Idx2 = 4
            };
        }


        /// <summary>
        /// Horizontal variant of the sloped channel, with the flanges pointing down. Here height is
        /// the first vertical edge and width runs from point 0 to the last point.
        /// </summary>
        private ProfileShapeData ShapeU2()
        {
            // The sloped edges here are edges 3 and 9, the vertical inner flange faces. Edge 3
            // runs down and takes +angle, while edge 9 runs up and takes −angle. The sign follows
            // the direction of travel, as in U1, where the leftward edge takes −angle and the
            // rightward edge takes +angle. The SameY pair {2, 11} ties the two outer flange tips
            // to one height, and {4, 9} does the same for the inner flange ends. Like U1, this
            // rule sets only WebThicknessIdx1 for the web.
            return new ProfileShapeData()
            {
                ProfileShape = ProfileShape.U2,
                PolygonPointCount = 12,
                WebChamferPointIndexes = new List<int>() { 5, 8 },
                FlangeChamferPointIndexes = new List<int>() {  },
                Orientation = OrientationEnum.Horizontal,
                DirectionVectors = new List<DirectionVectorData>()
                {
                    new DirectionVectorData(0, new Vector(1, 0, 0)),
                    new DirectionVectorData( 0, new Vector(0, 1, 0)),
                    new DirectionVectorData( 0, new Vector(-1, 0, 0)),
                    new DirectionVectorData(flangeSlopeAngle, new Vector(0, -1, 0)),
                    new DirectionVectorData( 0, new Vector(-1, 0, 0)),
                    new DirectionVectorData( 0, new Vector(0, -1, 0)),
                    new DirectionVectorData( 0, new Vector(-1, 0, 0)),
                    new DirectionVectorData( 0, new Vector(0, 1, 0)),
                    new DirectionVectorData( 0 , new Vector(-1, 0, 0)),
                    new DirectionVectorData(-flangeSlopeAngle, new Vector(0, 1, 0)),
                    new DirectionVectorData( 0, new Vector(-1, 0, 0)),
                    new DirectionVectorData( 0, new Vector(0, -1, 0))
                },

                SameXindexes = new List<List<int>>() {  },
                SameYindexes = new List<List<int>>() { new List<int>() { 2, 11 }, new List<int>() { 4, 9 } },

                HeightIdx1 = 0,
                HeightIdx2 = 1,

                WidthIdx1 = 0,
                WidthIdx2 = 11,

                WebThicknessIdx1 = 6,

                FlangeThickness1Idx1 = 2,
                FlangeThickness1Idx2 = 3,

                FlangeThickness2Idx1 = 10,
                FlangeThickness2Idx2 = 11,

                Radius1Idx1 = 4,
                Radius1Idx2 = 5
            };
        }

        /// <summary>
        /// Vertical channel with 16 points. It adds chamfered flange tips at points 3 and 12, which
        /// is where the second radius is measured.
        /// </summary>
        private ProfileShapeData ShapeU3()
        {
            // Compared with U1, two extra points are inserted near each flange tip. Every U1 index
            // after the first flange tip therefore moves up, so the web chamfers sit at 6 and 9
            // here instead of 4 and 7. The sloped edges become 4 and 10, and the last point, 15,
            // is the top-left corner. The three SameX pairs require the outer tips (1, 14), the
            // chamfered tips (3, 12) and the inner flange ends (5, 10) to line up vertically.
            return new ProfileShapeData()
            {
                ProfileShape = ProfileShape.U3,
                PolygonPointCount = 16,
                WebChamferPointIndexes = new List<int>() { 6, 9 },
                FlangeChamferPointIndexes = new List<int>() { 3, 12 },
                Orientation = OrientationEnum.Vertical,
                DirectionVectors = new List<DirectionVectorData>()
                {
                    new DirectionVectorData(0, new Vector(1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(-1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(-flangeSlopeAngle, new Vector(-1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(-1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(flangeSlopeAngle, new Vector(1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(-1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, -1, 0))
                },
                
                SameXindexes = new List<List<int>>() { new List<int>() { 1, 14 }, new List<int>() { 3, 12 }, new List<int>() { 5, 10 } },
                SameYindexes = new List<List<int>>() { },

                HeightIdx1 = 0,
                HeightIdx2 = 15,

                WidthIdx1 = 0,
                WidthIdx2 = 1,

                WebThicknessIdx1 = 7,

                FlangeThickness1Idx1 = 1,
                FlangeThickness1Idx2 = 2,

                FlangeThickness2Idx1 = 13,
                FlangeThickness2Idx2 = 14,

                Radius1Idx1 = 5,
                Radius1Idx2 = 6,

                Radius2Idx1 = 3,
                Radius2Idx2 = 4
            };
        }
        
        /// <summary>
        /// Horizontal form of the 16-point channel. Its points are shifted one index later than in
        /// the vertical rule because the outline turns the other way at the start.
        /// </summary>
        private ProfileShapeData ShapeU4()
        {
            // The first four edges are right, up, left, down, and the flanges then continue along
            // the negative Y side. The sloped faces are edges 5 (down, +angle) and 11 (up,
            // −angle), which follows the same sign rule as U2. Unlike U1 to U3, web thickness is
            // measured between two points, 0 and 9. Radius2 uses points 3 and 4 even though the
            // flange chamfer points are 4 and 13.
            return new ProfileShapeData()
            {
                ProfileShape = ProfileShape.U4,
                PolygonPointCount = 16,
                WebChamferPointIndexes = new List<int>() { 7, 10 },
                FlangeChamferPointIndexes = new List<int>() { 4, 13 },
                Orientation = OrientationEnum.Horizontal,
                DirectionVectors = new List<DirectionVectorData>()
                {
                    new DirectionVectorData(0, new Vector(1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(-1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, -1, 0)),
                    new DirectionVectorData(0, new Vector(-1, 0, 0)),

                    new DirectionVectorData(flangeSlopeAngle, new Vector(0, -1, 0)),
                    new DirectionVectorData(0, new Vector(-1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, -1, 0)),
                    new DirectionVectorData(0, new Vector(-1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(-1, 0, 0)),
                    
                    new DirectionVectorData(-flangeSlopeAngle, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(-1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),

                    new DirectionVectorData(0, new Vector(-1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, -1, 0))
                },

                SameXindexes = new List<List<int>>() { },
                SameYindexes = new List<List<int>>() {  new List<int>() { 2, 15 }, new List<int>() { 4, 13 } ,
                                                        new List<int>() { 6, 11 }
                },

                HeightIdx1 = 0,
                HeightIdx2 = 1,

                WidthIdx1 = 0,
                WidthIdx2 = 15,

                WebThicknessIdx1 = 0,
                WebThicknessIdx2 = 9,

                FlangeThickness1Idx1 = 2,
                FlangeThickness1Idx2 = 3,

                FlangeThickness2Idx1 = 14,
                FlangeThickness2Idx2 = 15,

                Radius1Idx1 = 6,
                Radius1Idx2 = 7,

                Radius2Idx1 = 3,
                Radius2Idx2 = 4
            };
        }

        /// <summary>
        /// Channel with 8 points, parallel flanges and no radii or chamfers. Every edge must be
        /// axis-aligned with zero tolerance.
        /// </summary>
        private ProfileShapeData ShapeU5()
        {
            // Tracing the edges from point 0 shows that it sits on the outer web face and that
            // point 3 starts edge 3, the inner web face. Their X gap is therefore the web
            // thickness. For example, with points (0,0), (80,0), (80,10) and (6,10), the gap is 6.
            // Flange thicknesses come from the vertical edges 1 and 5. The pair {3, 4} fixes the
            // inner web face as vertical, and no radius indexes are set.
            return new ProfileShapeData()
            {
                ProfileShape = ProfileShape.U5,
                PolygonPointCount = 8,
                WebChamferPointIndexes = new List<int>() {  },
                FlangeChamferPointIndexes = new List<int>() {  },
                Orientation = OrientationEnum.Vertical,
                DirectionVectors = new List<DirectionVectorData>()
                {
                    new DirectionVectorData(0, new Vector(1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(-1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(-1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, -1, 0))
                },

                SameXindexes = new List<List<int>>() { new List<int>() { 1, 6 }, new List<int>() { 2, 5 }, new List<int>() { 3, 4 } },
                SameYindexes = new List<List<int>>() { },


                HeightIdx1 = 0,
                HeightIdx2 = 7,

                WidthIdx1 = 0,
                WidthIdx2 = 1,

                FlangeThickness1Idx1 = 1,
                FlangeThickness1Idx2 = 2,

                FlangeThickness2Idx1 = 5,
                FlangeThickness2Idx2 = 6,

                WebThicknessIdx1 = 0,
                WebThicknessIdx2 = 3
            };
        }

        /// <summary>
        /// Same 8-point outline as U5, but the inner flange faces accept a fixed slope tolerance
        /// instead of the configured angle.
        /// </summary>
        private ProfileShapeData ShapeU6()
        {
            // The edges carrying ±0.08 are edges 2 and 4, the inner flange faces. They use the
            // same signs as U1: leftward takes −, rightward takes +. Because these values are
            // fixed, the maxFlangeSlopeAngle passed to GetShapeRules has no effect on this rule.
            // The SameX pairs and all measuring points match U5, so an outline that passes both
            // rules yields the same measurements from either one.
            return new ProfileShapeData()
            {
                ProfileShape = ProfileShape.U6,
                PolygonPointCount = 8,
                WebChamferPointIndexes = new List<int>() {  },
                FlangeChamferPointIndexes = new List<int>() {  },
                Orientation = OrientationEnum.Vertical,
                DirectionVectors = new List<DirectionVectorData>()
                {
                    new DirectionVectorData(0, new Vector(1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(-0.08, new Vector(-1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0.08, new Vector(1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, 1, 0)),
                    new DirectionVectorData(0, new Vector(-1, 0, 0)),
                    new DirectionVectorData(0, new Vector(0, -1, 0))
                },

                SameXindexes = new List<List<int>>() { new List<int>() { 1, 6 }, new List<int>() { 2, 5 }, new List<int>() { 3, 4 } },
                SameYindexes = new List<List<int>>() { },


                HeightIdx1 = 0,
                HeightIdx2 = 7,

                WidthIdx1 = 0,
                WidthIdx2 = 1,

                FlangeThickness1Idx1 = 1,
                FlangeThickness1Idx2 = 2,

                FlangeThickness2Idx1 = 5,
                FlangeThickness2Idx2 = 6,


                WebThicknessIdx1 = 0,
                WebThicknessIdx2 = 3
            };
        }
    }
}
