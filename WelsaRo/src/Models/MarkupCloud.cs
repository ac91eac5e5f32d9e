/*
 * Draws a revision cloud as one closed polyline in the plane through a point with a given normal.
 * A fixed unit outline is stretched by width along local X and by height along local Y, then
 * mapped into model space through a frame built from the normal. The data-model constructor copies
 * origin and normal and applies a base point; the other constructor uses none. The finished
 * polyline goes into the inherited polyline list for AddToGraphicContext.
 */
using System.Collections;
using Tekla.Common.Geometry;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.ModelInternal;

namespace WelsaRo.Models
{
    public class MarkupCloud : MarkupBase
    {
        /// <summary>
        /// Outline in unit coordinates, lying roughly within ±0.5 of the origin. Its first and last
        /// points are equal, so the polyline ends where it starts.
        /// </summary>
        private static readonly Vector2[] CloudPath =
        {
            new Vector2(0.01777728, -0.440279157), new Vector2(-0.061513509, -0.428831292), new Vector2(-0.131865616, -0.396649191),
            new Vector2(-0.188735683, -0.346667104), new Vector2(-0.227580346, -0.28181928), new Vector2(-0.278891373, -0.27569054),
            new Vector2(-0.326475662, -0.261487385), new Vector2(-0.369374556, -0.240071315), new Vector2(-0.406629402, -0.212303829),
            new Vector2(-0.437281543, -0.179046428), new Vector2(-0.460372324, -0.14116061), new Vector2(-0.474943089, -0.099507876),
            new Vector2(-0.480035182, -0.054949725), new Vector2(-0.473613041, -0.005141677), new Vector2(-0.455000692, 0.041704301),
            new Vector2(-0.425089236, 0.083952075), new Vector2(-0.38476977, 0.119965516), new Vector2(-0.409010735, 0.162768478),
            new Vector2(-0.417391956, 0.208990718), new Vector2(-0.412827156, 0.243724023), new Vector2(-0.399735051, 0.276074748),
            new Vector2(-0.379019157, 0.305349857), new Vector2(-0.351582986, 0.330856315), new Vector2(-0.318330052, 0.351901087),
            new Vector2(-0.28016387, 0.367791137), new Vector2(-0.237987954, 0.377833431), new Vector2(-0.192705817, 0.381334933),
            new Vector2(-0.110149062, 0.36920506), new Vector2(-0.039181277, 0.334651815), new Vector2(0.035826264, 0.371127009),
            new Vector2(0.120234649, 0.383841332), new Vector2(0.170658483, 0.379435939), new Vector2(0.218684849, 0.366547937),
            new Vector2(0.262964159, 0.345670999), new Vector2(0.302146826, 0.317298797), new Vector2(0.33427399, 0.28269579),
            new Vector2(0.357913845, 0.243591887), new Vector2(0.372507387, 0.201178932), new Vector2(0.377495611, 0.156648772),
            new Vector2(0.37540692, 0.130098844), new Vector2(0.426872514, 0.097119664), new Vector2(0.466119429, 0.052131123),
            new Vector2(0.49115836, -0.001805571), new Vector2(0.5, -0.061629206), new Vector2(0.495831944, -0.103102957),
            new Vector2(0.483638827, -0.142604763), new Vector2(0.463887695, -0.179024606), new Vector2(0.43704559, -0.211252467),
            new Vector2(0.404308759, -0.237677206), new Vector2(0.367313786, -0.257121178), new Vector2(0.327188218, -0.269124604),
            new Vector2(0.285059602, -0.273227703), new Vector2(0.266692121, -0.272319018), new Vector2(0.250705265, -0.3082302),
            new Vector2(0.229158216, -0.34071502), new Vector2(0.171859639, -0.393734774), new Vector2(0.099748594, -0.428036684),
            new Vector2(0.01777728, -0.440279157)
        };

        public MarkupCloud(Point origin, Vector normal, double height, double width, Color markupColor)
        {
            Initialize(origin, normal, height, width, markupColor, null);
        }

        /// <summary>
        /// Origin and Normal are set here only to build model types; Initialize overwrites them
        /// with the base point results.
        /// </summary>
        public MarkupCloud(JalvoVel.Data.Models.Vector3 tcdOrigin, JalvoVel.Data.Models.Vector3 tcdNormal, double height, double width,
            Color markupColor, BasePoint basePoint)
        {
            Origin = new Point(tcdOrigin.X, tcdOrigin.Y, tcdOrigin.Z);
            Normal = new Vector(tcdNormal.X, tcdNormal.Y, tcdNormal.Z);
            Initialize(Origin, Normal, height, width, markupColor, basePoint);
        }

        public Vector Normal { get; set; }

        public Point Origin { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        /// <summary>
        /// Each call appends another polyline to GlobalPolyLines rather than replacing an earlier
        /// one.
        /// </summary>
        public void Initialize(Point origin, Vector normal, double height, double width, Color markupColor, BasePoint basePoint)
        {
            Origin = TransformPointByBasePoint(origin, basePoint);
            Normal = TransformDirectionVectorByBasePoint(normal, basePoint);
            // Sizes below 40 are raised to 40, so a request for height 10 and width 25 is drawn 40
            // by 40 and the cloud never shrinks to a point.
            Height = (height < 40.0) ? 40.0 : height;
            Width = (width < 40.0) ? 40.0 : width;
            var cloudPolyLine = new GraphicPolyLine();
            // A null colour leaves the polyline's own default colour in place.
            if (markupColor != null)
            {
                cloudPolyLine.Color = markupColor;
            }
            // The scale is not uniform: at width 200 and height 100 the unit point (0.5, -0.0616)
            // lands at local (100, -6.16).
            var sx = Width;
            var sy = Height;
            var globalTransformationMatrix = GetGlobalTransformationMatrix(Origin, Normal);
            var pointsList = new ArrayList();
            foreach (var point in CloudPath)
            {
                var unScaledPoint = new Point(point[0] * sx, point[1] * sy, 0);
                var point3 = globalTransformationMatrix.Transform(unScaledPoint);
                pointsList.Add(point3);
            }
            cloudPolyLine.PolyLine.Points = pointsList;
            cloudPolyLine.Width = 2;
            GlobalPolyLines.Add(cloudPolyLine);
        }

        /// <summary>
        /// Local X is normal × up and local Y is X × normal, so both lie in the plane perpendicular
        /// to the normal and the local XY outline is drawn in that plane. The matrix converts
        /// points from this frame to the global one.
        /// </summary>
        private Matrix GetGlobalTransformationMatrix(Point position, Vector normal)
        {
            var localCoordinateSystem = new CoordinateSystem
            {
                Origin = new Point(position.X, position.Y, position.Z)
            };
            var globalUp = new Vector(0, 0, 1);
            // A vertical normal, up or down and of any length, would give a zero cross product
            // with up, so the global X and Y axes are used instead.
            if (normal.GetNormal().Equals(globalUp) || normal.GetNormal().Equals(globalUp * -1))
            {
                localCoordinateSystem.AxisX = new Vector(1, 0, 0);
                localCoordinateSystem.AxisY = new Vector(0, 1, 0);
            }
            else
            {
                localCoordinateSystem.AxisX = Vector.Cross(normal, globalUp);
                localCoordinateSystem.AxisY = Vector.Cross(localCoordinateSystem.AxisX, normal);
            }

            var globalCoordinateSystem = new CoordinateSystem(new Point(0, 0, 0),
                        new Vector(1, 0, 0),
                        new Vector(0, 1, 0));

            return MatrixFactory.ByCoordinateSystems(localCoordinateSystem, globalCoordinateSystem);
        }
    }
}
