using System;
using System.Collections.Generic;
using System.Linq;
using ShapeDetection;
using ShapeDetection.Calculators;
using ShapeDetection.Data;
using ShapeDetection.ShapeRules;
using Tekla.Structures.Geometry3d;
using Xunit;

namespace Tests.ShapeDetection
{
    /// <summary>
    /// Outlines are built as plain numbers, turned or mirrored here, and fed to the detector as the
    /// profile's points, chamfers and voids.
    /// </summary>
    public class ShapeDetectorTests
    {
        // x, y, chamfer per point, counter-clockwise from the bottom-left point as 001 hands them
        // over: an arc is its start, its centre (chamfer = radius) and its end; a circle is its centre.
        private static readonly Dictionary<string, double[]> Outlines = new Dictionary<string, double[]>
        {
            ["I"] = new double[] { 0,0,0, 200,0,0, 200,10,0, 104,10,0, 104,290,0, 200,290,0, 200,300,0, 0,300,0, 0,290,0, 96,290,0, 96,10,0, 0,10,0 },
            // Inner flange faces sloped by 0.14 rad: 96 * tan(0.14) = 13.5285.
            ["TaperedI"] = new double[] { 0,0,0, 200,0,0, 200,10,0, 104,23.5285,0, 104,276.4715,0, 200,290,0, 200,300,0, 0,300,0, 0,290,0, 96,276.4715,0, 96,23.5285,0, 0,10,0 },
            ["UnequalFlangesI"] = new double[] { 0,0,0, 200,0,0, 200,10,0, 104,10,0, 104,288,0, 200,288,0, 200,300,0, 0,300,0, 0,288,0, 96,288,0, 96,10,0, 0,10,0 },
            ["ShiftedFlangeI"] = new double[] { 0,0,0, 200,0,0, 200,10,0, 104,10,0, 104,290,0, 200.02,290,0, 200.02,300,0, 0.02,300,0, 0.02,290,0, 96,290,0, 96,10,0, 0,10,0 },
            // Toes rounded with radius 4 at the ends of both flanges.
            ["I5"] = new double[] { 0,0,0, 200,0,0, 200,6,0, 196,6,4, 196,10,0, 104,10,0, 104,290,0, 196,290,0, 196,294,4, 200,294,0, 200,300,0, 0,300,0, 0,294,0, 4,294,4, 4,290,0, 96,290,0, 96,10,0, 4,10,0, 4,6,4, 0,6,0 },
            ["L1"] = new double[] { 0,0,0, 100,0,0, 100,10,0, 10,10,0, 10,150,0, 0,150,0 },
            ["L2"] = new double[] { 0,0,0, 100,0,0, 100,5,0, 95,5,5, 95,10,0, 22,10,0, 22,22,12, 10,22,0, 10,145,0, 5,145,5, 5,150,0, 0,150,0 },
            ["L3"] = new double[] { 0,0,0, 100,0,0, 100,5,0, 95,5,5, 95,10,0, 10,10,0, 10,145,0, 5,145,5, 5,150,0, 0,150,0 },
            ["L4"] = new double[] { 0,0,0, 100,0,0, 100,10,0, 22,10,0, 22,22,12, 10,22,0, 10,150,0, 0,150,0 },
            ["UnevenArcL"] = new double[] { 0,0,0, 100,0,0, 100,10,0, 24,10,0, 24,22,12, 10,22,0, 10,150,0, 0,150,0 },
            ["U2"] = new double[] { 0,0,0, 200,0,0, 200,80,0, 190,80,0, 190,14,0, 182,14,8, 182,6,0, 18,6,0, 18,14,8, 10,14,0, 10,80,0, 0,80,0 },
            ["U3"] = new double[] { 0,0,0, 80,0,0, 80,6,0, 76,6,4, 76,10,0, 14,10,0, 14,18,8, 6,18,0, 6,182,0, 14,182,8, 14,190,0, 76,190,0, 76,194,4, 80,194,0, 80,200,0, 0,200,0 },
            ["U4"] = new double[] { 0,0,0, 200,0,0, 200,80,0, 194,80,0, 194,76,4, 190,76,0, 190,14,0, 182,14,8, 182,6,0, 18,6,0, 18,14,8, 10,14,0, 10,76,0, 6,76,4, 6,80,0, 0,80,0 },
            ["U5"] = new double[] { 0,0,0, 80,0,0, 80,10,0, 6,10,0, 6,190,0, 80,190,0, 80,200,0, 0,200,0 },
            ["T1"] = new double[] { 0,0,0, 10,0,0, 10,50,0, 16,50,6, 16,56,0, 100,56,0, 100,64,0, 16,64,0, 16,70,6, 10,70,0, 10,120,0, 0,120,0 },
            ["T2"] = new double[] { 56,0,0, 64,0,0, 64,90,0, 120,90,0, 120,100,0, 0,100,0, 0,90,0, 56,90,0 },
            ["Rectangle"] = new double[] { 0,0,0, 100,0,0, 100,200,0, 0,200,0 },
            ["RHS"] = new double[] { 10,0,0, 90,0,0, 90,10,10, 100,10,0, 100,190,0, 90,190,10, 90,200,0, 10,200,0, 10,190,10, 0,190,0, 0,10,0, 10,10,10 },
            ["RHSVoid"] = new double[] { 10,5,0, 90,5,0, 90,10,5, 95,10,0, 95,190,0, 90,190,5, 90,195,0, 10,195,0, 10,190,5, 5,190,0, 5,10,0, 10,10,5 },
            ["Circle"] = new double[] { 0,0,50 },
            ["Hole"] = new double[] { 0,0,45 },
        };

        /// <summary>"Outer+Void+..." names the outline and its voids; the outline is given turned
        /// counter-clockwise by quarter turns, then mirrored, and restarted at its bottom-left point.</summary>
        private static DetectedProfileData Detect(string outlines, int turns = 0, bool mirror = false)
        {
            // The first name is the outline; every further name is one void.
            var names = outlines.Split('+');
            var (points, chamfers) = Place(Outlines[names[0]], turns, mirror);
            // Voids are placed without turns or mirroring. Cases with voids therefore only hold
            // for outlines given unturned.
            var voids = names.Skip(1).Select(name => Place(Outlines[name], 0, false)).ToList();
            return new ShapeDetector().GetDetectedProfileData(points, chamfers,
                voids.Select(v => v.Item1).ToList(), voids.Select(v => v.Item2).ToList());
        }

        private static (List<Point>, List<double>) Place(double[] outline, int turns, bool mirror)
        {
            var points = new List<Point>();
            var chamfers = new List<double>();
            // Three numbers per point: x, y, chamfer.
            for (int i = 0; i < outline.Length; i += 3)
            {
                double x = outline[i], y = outline[i + 1];
                // (x, y) to (-y, x) is a counter-clockwise quarter turn: (1, 0) becomes (0, 1).
                for (int turn = 0; turn < turns; turn++)
                {
                    (x, y) = (-y, x);
                }
                // Mirroring flips x about the Y axis.
                points.Add(new Point(mirror ? -x : x, y));
                chamfers.Add(outline[i + 2]);
            }
            // Mirroring reverses the winding. Reversing the list makes it counter-clockwise again,
            // and each arc's centre still sits between its start and end.
            if (mirror)
            {
                points.Reverse();
                chamfers.Reverse();
            }
            int start = Enumerable.Range(0, points.Count).Where(i => chamfers[i] == 0)
                .OrderBy(i => Math.Round(points[i].Y, 3)).ThenBy(i => Math.Round(points[i].X, 3)).DefaultIfEmpty(0).First();
            return (points.Skip(start).Concat(points.Take(start)).ToList(),
                chamfers.Skip(start).Concat(chamfers.Take(start)).ToList());
        }

        /// <summary>
        /// The expected quadrant undoes the turns given. L1 given once turned is found in quadrant
        /// (4 - 1) % 4 = 3.
        /// </summary>
        [Theory]
        [InlineData("I", 0, false, ProfileShape.I1, OrientationEnum.Vertical, 0, false)]
        [InlineData("I", 1, false, ProfileShape.I2, OrientationEnum.Horizontal, 0, false)]
        [InlineData("L1", 1, false, ProfileShape.L1, OrientationEnum.Vertical, 3, false)]
        [InlineData("L2", 1, true, ProfileShape.L2, OrientationEnum.Vertical, 3, true)]
        [InlineData("U5", 2, false, ProfileShape.U5, OrientationEnum.Vertical, 2, false)]
        [InlineData("U2", 0, false, ProfileShape.U2, OrientationEnum.Horizontal, 0, false)]
        [InlineData("U4", 0, false, ProfileShape.U4, OrientationEnum.Horizontal, 0, false)]
        [InlineData("T1", 3, false, ProfileShape.T1, OrientationEnum.Horizontal, 1, false)]
        [InlineData("T2", 0, false, ProfileShape.T2, OrientationEnum.Vertical, 0, false)]
        [InlineData("Rectangle", 1, false, ProfileShape.Rectangle, OrientationEnum.Vertical, 0, false)]
        [InlineData("RHS+RHSVoid", 0, false, ProfileShape.RectangleHollow1, OrientationEnum.Vertical, 0, false)]
        [InlineData("Circle", 0, false, ProfileShape.Circle, OrientationEnum.Horizontal, 0, false)]
        [InlineData("Circle+Hole", 0, false, ProfileShape.CircleHollow, OrientationEnum.Horizontal, 0, false)]
        public void RecognisesEachFamily(string outlines, int turns, bool mirror, ProfileShape shape,
            OrientationEnum orientation, int quadrant, bool mirrored)
        {
            var found = Detect(outlines, turns, mirror);

            // A tuple shows all four results in one failure.
            Assert.Equal((shape, orientation, quadrant, mirrored),
                (found.ProfileShape, found.Orientation, found.ProfileRotationQuadrant, found.IsProfileMirrored));
        }

        // An outline given turned is found after (4 - turns) % 4 more quarter turns, mirrored back
        // when it was given mirrored; a symmetric one given mirrored is found unmirrored after "turns".
        [Theory]
        [InlineData("L1", ProfileShape.L1, false)]
        [InlineData("L2", ProfileShape.L2, false)]
        [InlineData("L3", ProfileShape.L3, false)]
        [InlineData("L4", ProfileShape.L4, false)]
        [InlineData("T2", ProfileShape.T2, true)]
        public void IsFoundInAllEightOrientations(string outline, ProfileShape shape, bool symmetric)
        {
            foreach (bool mirror in new[] { false, true })
            {
                for (int turns = 0; turns < 4; turns++)
                {
                    var found = Detect(outline, turns, mirror);
                    // Turned twice and not mirrored gives quadrant 2. The symmetric T2 given
                    // mirrored and once turned is found in quadrant 1, unmirrored.
                    int quadrant = mirror && symmetric ? turns : (4 - turns) % 4;

                    // Comparing strings shows turns, mirror and both results in one failure, and a
                    // null result fails the assertion instead of throwing.
                    Assert.Equal($"{turns} {mirror}: {shape} q{quadrant} {mirror && !symmetric}", $"{turns} {mirror}: "
                        + (found == null ? "null" : $"{found.ProfileShape} q{found.ProfileRotationQuadrant} {found.IsProfileMirrored}"));
                }
            }
        }

        /// <summary>
        /// The tapered inner face rises 13.5285 over 96. Fifty in from the flange edge it sits at
        /// 10 + 50 × 13.5285 / 96 ≈ 17.046.
        /// </summary>
        [Theory]
        [InlineData("TaperedI", "FlangeThickness", 10 + 50 * 13.5285 / 96)]
        [InlineData("TaperedI", "FlangeSlopeRatio", 0.14)]
        [InlineData("U2", "WebThickness", 6)]
        [InlineData("U3", "WebThickness", 6)]
        [InlineData("U4", "FlangeThickness", 10)]
        [InlineData("I5", "Radius2", 4)]
        [InlineData("L1", "WebThickness", 10)]
        [InlineData("L2", "WebThickness", 10)]
        [InlineData("L3", "WebThickness", 10)]
        [InlineData("L4", "WebThickness", 10)]
        [InlineData("L4", "Radius1", 12)]
        [InlineData("T1", "Radius1", 6)]
        [InlineData("RHS+RHSVoid", "WebThickness", 5)]
        public void MeasuresTheSection(string outlines, string dimension, double expected)
        {
            var found = Detect(outlines);

            // The dimension is read by property name and compared to 3 decimals.
            Assert.Equal(expected, (double)typeof(DetectedProfileData).GetProperty(dimension).GetValue(found), 3);
        }

        // A calculator given only the outline adds the toe radius it measures itself.
        [Theory]
        [InlineData("I5", ProfileShape.I5, "FlangeThickness", 10)]
        [InlineData("L2", ProfileShape.L2, "WebThickness", 10)]
        public void MeasuresTheSectionFromTheOutlineAlone(string outline, ProfileShape shape, string dimension, double expected)
        {
            var rule = ProfileShapeRules.GetAllProfileShapeRules().ProfileShapeList.Single(r => r.ProfileShape == shape);
            // Only the points are given, without chamfers or voids.
            var profile = new DetectedProfileData { PolygonPoints = Place(Outlines[outline], 0, false).Item1, ProfileShape = shape };

            Assert.True(ParameterCalculator.GetProfileParameters(rule, profile, false));
            Assert.Equal(expected, (double)typeof(DetectedProfileData).GetProperty(dimension).GetValue(profile), 3);
        }

        /// <summary>
        /// UnequalFlangesI has flanges 10 and 12 thick. ShiftedFlangeI moves its top flange 0.02
        /// sideways. UnevenArcL's arc ends lie 12 and 14 from its centre. The RHS gets two voids.
        /// </summary>
        [Theory]
        [InlineData("UnequalFlangesI")]
        [InlineData("ShiftedFlangeI")]
        [InlineData("UnevenArcL")]
        [InlineData("RHS+RHSVoid+RHSVoid")]
        public void FindsNothingWhereARuleIsBroken(string outlines)
        {
            Assert.Null(Detect(outlines));
        }
    }
}
