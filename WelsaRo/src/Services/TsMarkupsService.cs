/*
 * Lets the user pick points in the Tekla model and turns them into cloud, measurement, line, text
 * or freehand markups. Each Add method picks its points through Picker and returns quietly when
 * picking throws or yields the wrong count. Otherwise it builds the markup, stores it in the given
 * MarkupStorage, and draws it through a GraphicObjectContainer named by the schema string given to
 * the constructor. Markups are stored before they are drawn. The cloud markup is the only one that
 * needs a view, and GetViewPlaneNormal finds that view's plane normal.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

namespace WelsaRo.Services
{
    using WelsaRo.Models;
    using Tekla.Structures.Geometry3d;
    using Tekla.Structures.Model.UI;
    using Tekla.Structures.ModelInternal;

    public class TsMarkupsService
    {
        /// <summary>
        /// Overwritten by every GetViewPlaneNormal call with the view that call settles on.
        /// </summary>
        private Tekla.Structures.Model.UI.View tsView;
        /// <summary>
        /// Name of the graphic container that each markup is drawn into.
        /// </summary>
        private readonly string toDoMarkup;

        public TsMarkupsService(string schema)
        {
            this.toDoMarkup = schema;
        }

        public void AddCloudMarkup(MarkupStorage markupStorage)
        {
            GraphicObjectContainer container = new GraphicObjectContainer(this.toDoMarkup);
            Picker picker = new Picker();
            ArrayList picked_points;
            try
            {
                // Any exception from picking ends the command without a markup.
                picked_points = picker.PickPoints(Picker.PickPointEnum.PICK_TWO_POINTS);
            }
            catch
            {
                return;
            }
            if (picked_points.Count != 2)
            {
                return;
            }
            Tekla.Structures.Geometry3d.Vector normal = this.GetViewPlaneNormal();
            if (normal == null)
            {
                return;
            }
            Tekla.Structures.Geometry3d.Point p1 = (Tekla.Structures.Geometry3d.Point)picked_points[0];
            Tekla.Structures.Geometry3d.Point p2 = (Tekla.Structures.Geometry3d.Point)picked_points[1];
            // Both sides equal twice the picked distance. For example, points (0,0,0) and
            // (300,400,0) are 500 apart and give a 1000 by 1000 cloud anchored at the first point.
            double distanceBetweenBothPoints = (Distance.PointToPoint(p1, p2)) * 2;
            double width = distanceBetweenBothPoints;
            double height = distanceBetweenBothPoints;
            MarkupCloud rectFreeCloud = new MarkupCloud(p1, normal, width, height, MarkupBase.DefaultColor);
            markupStorage.StoreCloudMarkup(rectFreeCloud);
            rectFreeCloud.AddToGraphicContext(container);

            GraphicsRenderer gr = new GraphicsRenderer();
            gr.Draw(container);
        }

        /// <summary>
        /// Takes two points for the measured edge and a third that sets where the dimension line
        /// lies; isImperial is handed to the markup. Nothing happens if the first pick does not
        /// return exactly two points or the second returns none.
        /// </summary>
        public void AddMeasurementMarkup(MarkupStorage markupStorage, bool isImperial)
        {
            GraphicObjectContainer container = new GraphicObjectContainer(this.toDoMarkup);
            Picker picker = new Picker();
            ArrayList picked_points;
            try
            {
                picked_points = picker.PickPoints(Picker.PickPointEnum.PICK_TWO_POINTS);
            }
            catch
            {
                return;
            }
            if (picked_points.Count == 2)
            {
                ArrayList picked_points_second;
                try
                {
                    picked_points_second = picker.PickPoints(Picker.PickPointEnum.PICK_ONE_POINT);
                }
                catch
                {
                    return;
                }
                if (picked_points_second.Count == 0)
                {
                    return;
                }

                Tekla.Structures.Geometry3d.Point p1 = (Tekla.Structures.Geometry3d.Point)picked_points[0];
                Tekla.Structures.Geometry3d.Point p2 = (Tekla.Structures.Geometry3d.Point)picked_points[1];
                Tekla.Structures.Geometry3d.Point p3 = (Tekla.Structures.Geometry3d.Point)picked_points_second[0];
                Tekla.Structures.Geometry3d.Vector mainVector = new Tekla.Structures.Geometry3d.Vector(p2.X - p1.X, p2.Y - p1.Y, p2.Z - p1.Z);
                mainVector.Normalize();
                Tekla.Structures.Geometry3d.Vector projectVector = new Tekla.Structures.Geometry3d.Vector(p3.X - p1.X, p3.Y - p1.Y, p3.Z - p1.Z);
                projectVector.Normalize();
                // The plane through p1 is spanned by the edge and the direction to p3, so it holds
                // all three points. Crossing the edge direction with the plane's normal gives
                // upVector, a unit vector in that plane perpendicular to the edge.
                GeometricPlane plane = new GeometricPlane(p1, mainVector, projectVector);
                Tekla.Structures.Geometry3d.Vector upVector = Tekla.Structures.Geometry3d.Vector.Cross(mainVector, plane.Normal);
                upVector.Normalize();
                // Projecting p3 onto the perpendiculars through p1 and p2 gives the two ends of
                // the dimension line, both at p3's offset from the edge.
                Tekla.Structures.Geometry3d.Point projectionP1 = Tekla.Structures.Geometry3d.Projection.PointToLine(p3, new Tekla.Structures.Geometry3d.Line(p1, upVector));
                Tekla.Structures.Geometry3d.Point projectionP2 = Tekla.Structures.Geometry3d.Projection.PointToLine(p3, new Tekla.Structures.Geometry3d.Line(p2, upVector));
                // Each extension line runs from its picked point to a point 20 units against
                // upVector from the matching dimension-line end.
                Tekla.Structures.Geometry3d.LineSegment lineSegment1 = new Tekla.Structures.Geometry3d.LineSegment
                {
                    Point1 = p1,
                    Point2 = projectionP1 - (Tekla.Structures.Geometry3d.Point)(upVector * 20)
                };
                Tekla.Structures.Geometry3d.LineSegment lineSegment2 = new Tekla.Structures.Geometry3d.LineSegment
                {
                    Point1 = p2,
                    Point2 = projectionP2 - (Tekla.Structures.Geometry3d.Point)(upVector * 20)
                };
                MarkupMeasurement measure = new MarkupMeasurement(lineSegment1, lineSegment2, projectionP1, projectionP2, MarkupBase.DefaultColor, isImperial);
                markupStorage.StoreMeasurementMarkup(measure);
                measure.AddToGraphicContext(container);

                GraphicsRenderer gr = new GraphicsRenderer();
                gr.Draw(container);
            }
        }

        /// <summary>
        /// endType1 and endType2 set the ends at p1 and p2. The container is created only after two
        /// points have been picked.
        /// </summary>
        public void AddLineMarkup(MarkupStorage markupStorage, SegmentEndType endType1, SegmentEndType endType2)
        {
            Picker picker = new Picker();
            ArrayList picked_points;
            try
            {
                picked_points = picker.PickPoints(Picker.PickPointEnum.PICK_TWO_POINTS);
            }
            catch
            {
                return;
            }

            if (picked_points.Count == 2)
            {
                GraphicObjectContainer container = new GraphicObjectContainer(this.toDoMarkup);
                Tekla.Structures.Geometry3d.Point p1 = (Tekla.Structures.Geometry3d.Point)picked_points[0];
                Tekla.Structures.Geometry3d.Point p2 = (Tekla.Structures.Geometry3d.Point)picked_points[1];
                MarkupSegment line = new MarkupSegment(p1, p2, MarkupBase.DefaultColor, endType1, endType2);
                markupStorage.StoreSegmentMarkup(line);
                line.AddToGraphicContext(container);

                GraphicsRenderer gr = new GraphicsRenderer();
                gr.Draw(container);
            }
        }

        /// <summary>
        /// parameter must be a Tuple of label text and points; anything else is ignored. Points
        /// carried in the tuple are used as given, and picking starts only when they are null or
        /// empty. A supplied list with other than two points draws nothing. The text markup always
        /// ends in an arrow.
        /// </summary>
        public void AddTextMarkup(MarkupStorage markupStorage, object parameter)
        {
            Tuple<string, ArrayList> tuple = parameter as Tuple<string, ArrayList>;
            if (tuple == null)
            {
                return;
            }
            string labelContent = tuple.Item1;
            ArrayList picked_points = tuple.Item2;
            if (picked_points == null || picked_points.Count == 0)
            {
                Picker picker = new Picker();
                try
                {
                    picked_points = picker.PickPoints(Picker.PickPointEnum.PICK_TWO_POINTS);
                }
                catch
                {
                    return;
                }
            }

            if (picked_points.Count == 2)
            {
                GraphicObjectContainer container = new GraphicObjectContainer(this.toDoMarkup);
                Tekla.Structures.Geometry3d.Point p1 = (Tekla.Structures.Geometry3d.Point)picked_points[0];
                Tekla.Structures.Geometry3d.Point p2 = (Tekla.Structures.Geometry3d.Point)picked_points[1];
                MarkupText textMarkup = new MarkupText(p1, p2, labelContent, MarkupBase.DefaultColor, SegmentEndType.Arrow);
                markupStorage.StoreTextMarkup(textMarkup);
                textMarkup.AddToGraphicContext(container);

                GraphicsRenderer gr = new GraphicsRenderer();
                gr.Draw(container);
            }
        }

        /// <summary>
        /// Drawing and storing are left to Pencil, which gets the same storage and container name.
        /// </summary>
        public void AddPencilMarkup(MarkupStorage markupStorage)
        {
            Pencil pencil = new Pencil(markupStorage);
            pencil.AddPencilMarkup(this.toDoMarkup);
        }

        /// <summary>
        /// Chooses a view and returns the normal of its display plane, or null after telling the
        /// user why. With no visible view it fails at once, and a single visible view is used
        /// directly. With several, exactly one must be selected; if not, the user is asked to
        /// select one, and the selection is read once more after the message box closes.
        /// </summary>
        private Tekla.Structures.Geometry3d.Vector GetViewPlaneNormal()
        {
            this.tsView = new Tekla.Structures.Model.UI.View();
            // Get visible views
            ModelViewEnumerator mvEnum = ViewHandler.GetVisibleViews();
            if (mvEnum.Count == 0)
            {
                MessageBox.Show("Open view");
                return null;
            }
            else if (mvEnum.Count == 1)
            {
                if (mvEnum.MoveNext())
                {
                    this.tsView = mvEnum.Current;
                }
            }
            else
            {
                // get selected views
                ModelViewEnumerator selectedMvEnum = ViewHandler.GetSelectedViews();
                // dialog to pickup a view
                if (selectedMvEnum.Count < 1 || selectedMvEnum.Count > 1)
                {
                    MessageBox.Show("Select view an click OK");
                    ModelViewEnumerator selView = ViewHandler.GetSelectedViews();
                    if (selView.Count == 1)
                    {
                        while (selView.MoveNext())
                        {
                            this.tsView = selView.Current;
                            break;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    if (selectedMvEnum.MoveNext())
                    {
                        this.tsView = selectedMvEnum.Current;
                    }
                }
            }
            // An Identifier ID of 0 means no view replaced the empty View created at the start of
            // this method.
            if (this.tsView.Identifier.ID == 0)
            {
                MessageBox.Show("Select view");
                return null;
            }

            // The camera of the chosen view is selected before its display axes are read.
            ViewCamera viewCamera = new ViewCamera { View = this.tsView };
            viewCamera.Select();

            Tekla.Structures.Geometry3d.Vector viewX = this.tsView.DisplayCoordinateSystem.AxisX;
            Tekla.Structures.Geometry3d.Vector viewY = this.tsView.DisplayCoordinateSystem.AxisY;
            // The cross product of the display X and Y axes is perpendicular to the view plane;
            // for example, axes (1,0,0) and (0,1,0) give (0,0,1).
            return Tekla.Structures.Geometry3d.Vector.Cross(viewX, viewY);
        }
    }
}
