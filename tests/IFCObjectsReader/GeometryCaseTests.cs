using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IFCObjectsReader;
using IFCObjectsReader.Data;
using Tekla.Structures.Geometry3d;
using Xunit;

namespace Tests.IFCObjectsReader
{
    public class GeometryCaseTests
    {
        /// <summary>
        /// Filled through the out argument while Objects is initialized below, so it cannot be
        /// readonly.
        /// </summary>
        private static Dictionary<string, string> Breps;

        /// <summary>
        /// Read once from data/geometry_cases.ifc beside the test binaries, and shared by every
        /// test in this class.
        /// </summary>
        private static readonly List<IfcObject> Objects = new IfcDocument(
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "geometry_cases.ifc")).GetIfcObjectList(
            out Breps, out List<string> allGuids, out List<string> profiles, out List<string> materials,
            out List<string> cutOfCuts, out List<string> brepCuts, false);

        private static IfcObjectGeometryData Body(string guid)
        {
            // Single throws when the GUID is missing or appears twice. Index 0 is the first
            // geometry entry of the element.
            return Objects.Single(o => o.SourceGuid == guid).ObjectDataList[0];
        }

        [Fact]
        public void ArbitraryWall_RunsAlongItsOutline()
        {
            var wall = Body("1pVxhBY1vD9BhKcnpHMYcF");

            Assert.Equal("wall", wall.ObjectType);
            Assert.Equal(new Point(0, 100, 0), wall.StartPointTS);
            Assert.Equal(new Point(3000, 100, 0), wall.EndPointTS);
        }

        [Theory]
        [InlineData("3ZcPxeMPX1B9BdVzW3QJ7S")] // arc trimmed by its end points
        [InlineData("0Hw9JqlsT0Jw0vLhXfWkJd")] // arc trimmed by angles
        [InlineData("2Qr5St6Uv7Wx8Yz9Ab0Cd1")] // the same on a circle placed without a reference direction
        [InlineData("1kQ7aVq3n5Bv2WxYz0Lm9P")] // arc trimmed by a point and an angle
        [InlineData("2v1bZmcN9D0eYlIVO7b1Xq")] // elliptical arc trimmed by its end points
        public void RoundedCorner_GivesItsArcMiddlePoint(string guid)
        {
            new PolygonCreator().GetPolygonPointsArcMiddelePoint(Body(guid), out List<Point> points, out List<double> chamfers);

            // The corner arc has radius 20 and is centred at (80, 80), so its middle point lies at
            // 45 degrees: 80 + 20 * 0.7071 ≈ 94.142136 on both axes.
            var corner = 80 + 20 * Math.Sqrt(0.5);
            // Coordinates are rounded to 6 decimals before the sequences are compared, so small
            // float errors from the arc maths cannot fail the match.
            Assert.Equal(new[] { new Point(0, 0), new Point(100, 0), new Point(100, 80), new Point(corner, corner), new Point(80, 100), new Point(0, 100) },
                points.Select(p => new Point(Math.Round(p.X, 6), Math.Round(p.Y, 6), Math.Round(p.Z, 6))));
        }

        [Fact]
        public void ProfilePlacementWithoutReferenceDirection_TakesTheXAxis()
        {
            var beam = Body("0aXb8Cd7Ef6Gh5Ij4Kl3Mn");

            // The element must not be imported as a brep.
            Assert.DoesNotContain("0aXb8Cd7Ef6Gh5Ij4Kl3Mn", Breps.Keys);
            Assert.Equal("curvedbeam", beam.ObjectType);
            Assert.Equal(90, beam.ObjectPosition.RotationOffset);
            Assert.Equal(new[] { new Point(50, 25), new Point(50, -25), new Point(-50, -25), new Point(-50, 25) }, beam.PolygonPointsTS);
        }

        [Fact]
        public void ElementWhoseOutlineCannotBeRead_IsNotReturned()
        {
            Assert.DoesNotContain(Objects, o => o.SourceGuid == "3Fg4Hi5Jk6Lm7No8Pq9Rs0");
        }

        [Fact]
        public void BrepFaceWithHole_IsSplitIntoTrianglesAroundTheHole()
        {
            var faces = Body("1Xq6UUl1f1VOkrMYX$3mJX").BrepFaces;

            Assert.Equal(8, faces.Count);
            Assert.All(faces.SelectMany(face => face), point => Assert.Equal(500, point.Z, 3));
            // A 100 x 100 face with a 50 x 50 hole covers 10000 - 2500 = 7500. The triangle areas
            // must add up to that within one decimal, so no triangle may cover the hole.
            Assert.Equal(100 * 100 - 50 * 50, faces.Sum(face => Area(face[0], face[1], face[2])), 1);
        }

        private static double Area(Point a, Point b, Point c)
        {
            // Half the absolute cross product of two edges, taken in XY only. Ignoring Z is valid
            // here because every point was just asserted to lie at Z = 500.
            return Math.Abs((b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X)) / 2;
        }
    }
}
