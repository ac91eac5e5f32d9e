using System;
using System.Collections.Generic;
using System.Linq;
using IFCObjectsReader.Tools;
using Tekla.Structures.Geometry3d;
using Xunit;

namespace Tests.IFCObjectsReader
{
    public class PolygonProfileToolsTests
    {
        [Theory]
        [InlineData(3)]
        [InlineData(-3)] // an arc center of an arc turning the other way
        public void GetProfileDirection_LeavesArcCentersOut(double radius)
        {
            // Anticlockwise square whose outline holds an arc center outside it.
            var points = new List<Point> { new Point(0, 0), new Point(15, 5), new Point(10, 0), new Point(10, 10), new Point(0, 10) };
            var chamfers = new List<double> { 0, radius, 0, 0, 0 };

            Assert.Equal(PolygonProfileTools.PolygonPointsDirection.AntiClockwise, PolygonProfileTools.GetProfileDirection(points, chamfers));
        }

        [Fact]
        public void ConvertArcPointsToChamferPoint_ArcAcrossTheStartPoint_GetsTheScaledRadiusOnBothPieces()
        {
            // A circle of radius 10 with a bump of radius 5 on its right, given as points in
            // centimetres, starting halfway along the big arc.
            Func<double, double, double, Point> onCircle = (x, r, degrees) =>
                new Point(x + r * Math.Cos(degrees * Math.PI / 180), r * Math.Sin(degrees * Math.PI / 180), 0);
            var bumpX = 10 * Math.Cos(Math.PI / 6);
            var points = Enumerable.Range(0, 11).Select(i => onCircle(0, 10, 180 + 15 * i))
                .Concat(Enumerable.Range(0, 17).Select(i => onCircle(bumpX, 5, -80 + 10 * i)))
                .Concat(Enumerable.Range(0, 10).Select(i => onCircle(0, 10, 30 + 15 * i))).ToList();
            var chamfers = points.Select(p => 0.0).ToList();

            PolygonProfileTools.ConvertArcPointsToChamferPoint(10, ref points, ref chamfers);

            // The big arc is written in two pieces, one on each side of the start point.
            Assert.Equal(new[] { 100.0, 0, 0, 50, 0, 0, 100, 0 }, chamfers);
        }
    }
}
