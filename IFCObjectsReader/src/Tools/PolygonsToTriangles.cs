/*
 * Triangulates an IFC face that may have several bounds, such as an outer loop with holes, by
 * feeding each poly loop to LibTessDotNet and reading the result back as three-point lists. Bounds
 * that are not poly loops, or that have fewer than three points, are skipped.
 */
using System.Collections.Generic;
using LibTessDotNet;
using Tekla.Structures.Geometry3d;
using Tekla.Technology.IfcLib;

namespace IFCObjectsReader.Tools
{
    internal class PolygonsToTriangles
    {
        /// <summary>
        /// Divide ifcface at triangles
        /// </summary>
        /// <param name="ifcFace">Polygon points</param>
        /// <returns>Triangles</returns>
        internal List<List<Point>> Triangulize(IIfcFace ifcFace)
        {
            Tess tess = new Tess();
            foreach (var faceBound in ifcFace.Bounds)
            {
                if (faceBound.Bound is IIfcPolyLoop)
                {
                    var polyLoop = faceBound.Bound as IIfcPolyLoop;
                    var polyLoopPoints = polyLoop.Polygon;
                    var pointsCount = polyLoopPoints.Count;
                    if (pointsCount > 2)
                    {
                        var contourVertex = new ContourVertex[pointsCount];
                        for (int i = 0; i < pointsCount; i++)
                        {
                            var coordinates = polyLoopPoints[i].Coordinates;
                            // Positions are written in place into the struct array elements.
                            // Coordinates are narrowed to float, so precision beyond about seven
                            // significant digits is lost.
                            contourVertex[i].Position.X = (float)coordinates[0].value;
                            contourVertex[i].Position.Y = (float)coordinates[1].value;
                            contourVertex[i].Position.Z = (float)coordinates[2].value;
                        }

                        tess.AddContour(contourVertex);
                    }
                }
            }

            // EvenOdd winding makes a loop lying inside another one a hole. A polygon size of 3
            // makes every element a triangle, so ElementCount is the triangle count.
            tess.Tessellate(WindingRule.EvenOdd, ElementType.Polygons, 3);
            var resultTriangleCount = tess.ElementCount;

            var resultList = new List<List<Point>>();

            //Get resulting triagles
            for (int i = 0; i < resultTriangleCount; i++)
            {
                // Elements holds three vertex indices per triangle; for example, triangle 2 reads
                // Elements[6], [7] and [8].
                int startIndex = i * 3;

                var vertex1 = tess.Vertices[tess.Elements[startIndex]];
                var vertex2 = tess.Vertices[tess.Elements[startIndex + 1]];
                var vertex3 = tess.Vertices[tess.Elements[startIndex + 2]];

                var list = new List<Point>()
                {
                    new Point(vertex1.Position.X,vertex1.Position.Y,vertex1.Position.Z),
                    new Point(vertex2.Position.X,vertex2.Position.Y,vertex2.Position.Z),
                    new Point(vertex3.Position.X,vertex3.Position.Y,vertex3.Position.Z)
                };

                resultList.Add(list);
            }

            return resultList;
        }
    }
}
