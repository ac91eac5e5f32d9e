// Stand-in for LibTessDotNet's Tess: triangulates planar contours (even-odd rule, holes bridged
// into their outer loop, then ear clipping). Output: Vertices as given, Elements as index triples.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LibTessDotNet
{
    public class Tess
    {
        private readonly List<ContourVertex[]> contours = new List<ContourVertex[]>();

        public ContourVertex[] Vertices { get; private set; } = new ContourVertex[0];

        public int[] Elements { get; private set; } = new int[0];

        public int ElementCount { get; private set; }

        public void AddContour(ContourVertex[] vertices)
        {
            contours.Add(vertices);
        }

        /// <summary>
        /// This stub ignores all three arguments and always applies the even-odd rule and emits
        /// triangles. LibTessDotNet honours each one, so WindingRule.NonZero or
        /// ElementType.BoundaryContours give other output there.
        /// </summary>
        public void Tessellate(WindingRule windingRule, ElementType elementType, int polySize)
        {
            // Here Vertices are the input vertices in contour order, and edges that cross are
            // never split. LibTessDotNet builds its own output vertices, merging duplicates and
            // adding points where edges cross, so its Elements index a different array.
            Vertices = contours.SelectMany(c => c).ToArray();
            var normal = GetNormal();
            var points = Vertices.Select(v => Project(v.Position, normal)).ToArray();

            var loops = new List<List<int>>();
            int offset = 0;
            foreach (var contour in contours)
            {
                var loop = new List<int>();
                for (int i = 0; i < contour.Length; i++)
                {
                    if (loop.Count == 0 || !Same(points[loop[loop.Count - 1]], points[offset + i]))
                    {
                        loop.Add(offset + i);
                    }
                }
                while (loop.Count > 1 && Same(points[loop[0]], points[loop[loop.Count - 1]]))
                {
                    loop.RemoveAt(loop.Count - 1);
                }
                if (loop.Count > 2 && Math.Abs(Area(points, loop)) > 0)
                {
                    loops.Add(loop);
                }
                offset += contour.Length;
            }

            // Even-odd: a loop inside an even number of others is an outer loop, otherwise a hole of
            // the smallest outer loop around it.
            var depth = loops.Select(loop => loops.Count(other => other != loop && Inside(points, other, points[loop[0]]))).ToList();
            var triangles = new List<int>();
            for (int i = 0; i < loops.Count; i++)
            {
                if (depth[i] % 2 != 0)
                {
                    continue;
                }
                var outer = new List<int>(loops[i]);
                if (Area(points, outer) < 0) outer.Reverse();
                var holes = new List<List<int>>();
                for (int j = 0; j < loops.Count; j++)
                {
                    if (depth[j] == depth[i] + 1 && Inside(points, loops[i], points[loops[j][0]]))
                    {
                        var hole = new List<int>(loops[j]);
                        if (Area(points, hole) > 0) hole.Reverse();
                        holes.Add(hole);
                    }
                }
                foreach (var hole in holes.OrderByDescending(h => h.Max(k => points[k][0])))
                {
                    Bridge(points, outer, hole, holes);
                }
                ClipEars(points, outer, triangles);
            }

            Elements = triangles.ToArray();
            ElementCount = triangles.Count / 3;
        }

        private double[] GetNormal()
        {
            // Newell's method over every contour.
            double nx = 0, ny = 0, nz = 0;
            foreach (var contour in contours)
            {
                for (int i = 0; i < contour.Length; i++)
                {
                    var a = contour[i].Position;
                    var b = contour[(i + 1) % contour.Length].Position;
                    nx += (a.Y - b.Y) * (a.Z + b.Z);
                    ny += (a.Z - b.Z) * (a.X + b.X);
                    nz += (a.X - b.X) * (a.Y + b.Y);
                }
            }
            return new[] { nx, ny, nz };
        }

        private static double[] Project(Vec3 p, double[] normal)
        {
            // Drops the dominant normal axis, keeping the remaining two in a right-handed order.
            double ax = Math.Abs(normal[0]), ay = Math.Abs(normal[1]), az = Math.Abs(normal[2]);
            if (az >= ax && az >= ay) return normal[2] >= 0 ? new double[] { p.X, p.Y } : new double[] { p.Y, p.X };
            if (ax >= ay) return normal[0] >= 0 ? new double[] { p.Y, p.Z } : new double[] { p.Z, p.Y };
            return normal[1] >= 0 ? new double[] { p.Z, p.X } : new double[] { p.X, p.Z };
        }

        private static bool Same(double[] a, double[] b)
        {
            return a[0] == b[0] && a[1] == b[1];
        }

        private static double Cross(double[] a, double[] b, double[] c)
        {
            return (b[0] - a[0]) * (c[1] - a[1]) - (b[1] - a[1]) * (c[0] - a[0]);
        }

        private static double Area(double[][] points, List<int> loop)
        {
            double area = 0;
            for (int i = 0; i < loop.Count; i++)
            {
                var a = points[loop[i]];
                var b = points[loop[(i + 1) % loop.Count]];
                area += a[0] * b[1] - b[0] * a[1];
            }
            return area / 2;
        }

        private static bool Inside(double[][] points, List<int> loop, double[] p)
        {
            bool inside = false;
            for (int i = 0, j = loop.Count - 1; i < loop.Count; j = i++)
            {
                var a = points[loop[i]];
                var b = points[loop[j]];
                if ((a[1] > p[1]) != (b[1] > p[1]) && p[0] < (b[0] - a[0]) * (p[1] - a[1]) / (b[1] - a[1]) + a[0])
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        private static bool SegmentsCross(double[] a, double[] b, double[] c, double[] d)
        {
            if (Same(a, c) || Same(a, d) || Same(b, c) || Same(b, d))
            {
                return false;
            }
            double d1 = Cross(c, d, a), d2 = Cross(c, d, b), d3 = Cross(a, b, c), d4 = Cross(a, b, d);
            return ((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0));
        }

        private static bool OnSegment(double[] a, double[] b, double[] p)
        {
            return !Same(p, a) && !Same(p, b) && Cross(a, b, p) == 0 &&
                   Math.Min(a[0], b[0]) <= p[0] && p[0] <= Math.Max(a[0], b[0]) &&
                   Math.Min(a[1], b[1]) <= p[1] && p[1] <= Math.Max(a[1], b[1]);
        }

        /// <summary>
        /// Joins a hole into the outer loop through the nearest outer vertex whose link to the hole's
        /// rightmost vertex crosses no edge.
        /// </summary>
        private static void Bridge(double[][] points, List<int> outer, List<int> hole, List<List<int>> holes)
        {
            int m = hole.IndexOf(hole.OrderByDescending(k => points[k][0]).First());
            var pm = points[hole[m]];
            var edges = new List<List<int>> { outer };
            edges.AddRange(holes);
            int best = -1;
            double bestDistance = double.MaxValue;
            for (int i = 0; i < outer.Count; i++)
            {
                var pv = points[outer[i]];
                double distance = (pv[0] - pm[0]) * (pv[0] - pm[0]) + (pv[1] - pm[1]) * (pv[1] - pm[1]);
                if (distance >= bestDistance)
                {
                    continue;
                }
                bool visible = edges.All(loop => Enumerable.Range(0, loop.Count).All(e =>
                    !SegmentsCross(pm, pv, points[loop[e]], points[loop[(e + 1) % loop.Count]]) &&
                    !OnSegment(pm, pv, points[loop[e]])));
                if (visible)
                {
                    best = i;
                    bestDistance = distance;
                }
            }
            if (best < 0)
            {
                best = 0;
            }
            var merged = new List<int>();
            for (int k = 0; k <= hole.Count; k++)
            {
                merged.Add(hole[(m + k) % hole.Count]);
            }
            merged.Add(outer[best]);
            outer.InsertRange(best + 1, merged);
        }

        private static void ClipEars(double[][] points, List<int> polygon, List<int> triangles)
        {
            var ring = new List<int>(polygon);
            while (ring.Count > 3)
            {
                int ear = -1;
                for (int i = 0; i < ring.Count && ear < 0; i++)
                {
                    if (IsEar(points, ring, i))
                    {
                        ear = i;
                    }
                }
                if (ear < 0)
                {
                    // Nothing clean is left (degenerate input): cut the flattest corner.
                    ear = Enumerable.Range(0, ring.Count).OrderBy(i => Math.Abs(Corner(points, ring, i))).First();
                }
                int prev = ring[(ear + ring.Count - 1) % ring.Count], next = ring[(ear + 1) % ring.Count];
                if (Math.Abs(Corner(points, ring, ear)) > 0)
                {
                    triangles.AddRange(new[] { prev, ring[ear], next });
                }
                ring.RemoveAt(ear);
            }
            if (ring.Count == 3 && Math.Abs(Corner(points, ring, 1)) > 0)
            {
                triangles.AddRange(ring);
            }
        }

        private static double Corner(double[][] points, List<int> ring, int i)
        {
            return Cross(points[ring[(i + ring.Count - 1) % ring.Count]], points[ring[i]], points[ring[(i + 1) % ring.Count]]);
        }

        private static bool IsEar(double[][] points, List<int> ring, int i)
        {
            if (Corner(points, ring, i) <= 0)
            {
                return false;
            }
            var a = points[ring[(i + ring.Count - 1) % ring.Count]];
            var b = points[ring[i]];
            var c = points[ring[(i + 1) % ring.Count]];
            foreach (var k in ring)
            {
                var p = points[k];
                if (Same(p, a) || Same(p, b) || Same(p, c))
                {
                    continue;
                }
                if (Cross(a, b, p) >= 0 && Cross(b, c, p) >= 0 && Cross(c, a, p) >= 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
