using System.Collections.Generic;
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
    }
}
