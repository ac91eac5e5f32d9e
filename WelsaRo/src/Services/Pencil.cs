/*
 * Draws freehand pencil strokes over a Tekla model view. AddPencilMarkup asks for one model point
 * and settles on exactly one view, then starts a global mouse hook. GetPosition maps each cursor
 * move, as a pixel offset from the starting cursor position, onto the view's display axes around
 * that point. It draws each step as a temporary red line and appends the points to the shared
 * MarkupStorage. A left click stops the hook and turns the points into one polyline markup, and
 * starting a new stroke first closes any stroke still open.
 */
using Tekla.Structures.Model;
using Tekla.Structures.ModelInternal;
using Tekla.Structures.Catalogs;
using System;
using System.Drawing;
using Tekla.Structures.Model.UI;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using Tekla.Structures;
using View = Tekla.Structures.Model.UI.View;
using Color = System.Windows.Media.Color;
using Plane = Tekla.Structures.Geometry3d.Plane;
using Point = Tekla.Structures.Geometry3d.Point;
using Vector = Tekla.Structures.Geometry3d.Vector;
using Color1 = Tekla.Structures.Model.UI.Color;

namespace WelsaRo.Services
{
    public class Pencil
    {
        // One hook for every pencil: a new stroke stops the hook of one still being drawn.
        static gma.System.Windows.UserActivityHook actHook;
        /// <summary>
        /// The model point picked at the start of a stroke; every projected point is an offset from
        /// it.
        /// </summary>
        private Tekla.Structures.Geometry3d.Point startPoint;
        /// <summary>
        /// The view whose display axes and camera turn pixel offsets into model offsets.
        /// </summary>
        private View tsView;
       
        private GraphicsRenderer drawHandler;
        /// <summary>
        /// Static and replaced on every mouse move, so each container holds only one line.
        /// </summary>
        static GraphicObjectContainer newDrawableObject;
        /// <summary>
        /// Only the first entry, the cursor position when the stroke started, is read; it anchors
        /// all pixel offsets.
        /// </summary>
        private List<System.Drawing.Point> mousePoints;
        /// <summary>
        /// Screen position of the previous mouse event, where the next drawn line starts.
        /// </summary>
        System.Drawing.Point mousePoint;
        string toDoMarkup;
        MarkupStorage markupStorage;


        // An import to get the mouse position.
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern void GetCursorPos(ref System.Drawing.Point lpPoint);

        /// <summary>
        /// The storage is shared: strokes drawn here land in its PencilPoints and Markups.
        /// </summary>
        public Pencil(MarkupStorage markupStorage)
        {
            this.markupStorage = markupStorage;
        }

        /// <summary>
        /// Returning early at any step below leaves no hook running, because any old hook was
        /// already stopped and a new one is created only at the very end.
        /// </summary>
        public void AddPencilMarkup(string toDoMarkupIn)
        {
            toDoMarkup = toDoMarkupIn;
            drawHandler = new GraphicsRenderer();

            // A stroke not yet ended by a left click ends here as the click would end it, so its
            // hook feeds no more points and the new stroke starts on its own.
            if (actHook != null)
            {
                actHook.Stop();
                if (markupStorage.PencilPoints.Count > 0)
                {
                    markupStorage.PencilToPolyLine();
                }
            }

            Tekla.Structures.Model.UI.Picker picker = new Tekla.Structures.Model.UI.Picker();

            ArrayList selectedPoints;
            try
            {
                selectedPoints = picker.PickPoints(Tekla.Structures.Model.UI.Picker.PickPointEnum.PICK_ONE_POINT);
            }
            catch
            {
                // If picking throws, the call ends with no stroke started.
                return;
            }


            // PICK_ONE_POINT yields one point, read at index 0.
            startPoint = (Tekla.Structures.Geometry3d.Point)selectedPoints[0];
            
            tsView = new View();
            
            ModelViewEnumerator views = ViewHandler.GetVisibleViews();

            if (views.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("Open view");
                return;
            }
            else if (views.Count == 1)
            {
                // The loop leaves tsView at the last enumerated view, which with a count of one is
                // the only visible view.
                while (views.MoveNext())
                {
                    tsView = views.Current;
                }
            }

            else if (views.Count > 1)
            {
                ModelViewEnumerator selectedViews = ViewHandler.GetSelectedViews();
                if (selectedViews.Count == 0 || selectedViews.Count > 1)
                {
                    // The modal message box waits while the user selects a view; the selection is
                    // then read again, and anything other than exactly one view ends the call.
                    System.Windows.Forms.MessageBox.Show("Select view an click OK");
                    ModelViewEnumerator views1 = ViewHandler.GetSelectedViews();
                    if (views1.Count == 1)
                    {
                        while (views1.MoveNext())
                        {
                            tsView = views1.Current;
                        }
                    }
                    else
                    {
                        return;
                    }

                }
                else
                {
                    while (selectedViews.MoveNext())
                    {
                        tsView = selectedViews.Current;
                    }
                }
            }

            if (tsView.Identifier.ID == 0)
            {
                System.Windows.Forms.MessageBox.Show("Select view");
                return;
            }

            // The screen point read here maps onto startPoint. mousePoint starts equal to it, so
            // the first drawn line begins exactly at startPoint.
            System.Drawing.Point mousePoint1 = new System.Drawing.Point();
            GetCursorPos(ref mousePoint1);
            mousePoints = new List<System.Drawing.Point>();
            mousePoints.Add(mousePoint1);
            this.mousePoint = mousePoint1;
            actHook = new gma.System.Windows.UserActivityHook();
            actHook.OnMouseActivity += new System.Windows.Forms.MouseEventHandler(GetPosition);
        }

        /// <summary>
        /// Runs for every hooked mouse event. A move with no button pressed adds one line from the
        /// previous cursor point to the current one, a left-button event ends the stroke, and any
        /// other event does nothing.
        /// </summary>
        private void GetPosition(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.None)
            {
                mousePoints.Add(new System.Drawing.Point(e.Location.X, e.Location.Y));
                System.Drawing.Point mousePoint2 = new System.Drawing.Point(e.Location.X, e.Location.Y);

                var viewCamera = new ViewCamera
                {
                    View = tsView,
                };
                // The camera is read anew on each event, so zooming during a stroke changes the
                // scale of the lines drawn after it.
                viewCamera.Select();

                newDrawableObject = new GraphicObjectContainer(toDoMarkup, null);

                Tekla.Structures.Geometry3d.Vector vectX = tsView.DisplayCoordinateSystem.AxisX;
                Tekla.Structures.Geometry3d.Vector vectY = tsView.DisplayCoordinateSystem.AxisY;
                Point origin = startPoint;
                double scale = viewCamera.ZoomFactor;

                // Scale is model units per pixel. When ZoomFactor is zero, it is estimated as the
                // camera's distance to startPoint divided by the mean of the primary screen's
                // width and height, computed with integer division. A 1920 by 1080 screen gives
                // 1500 pixels, so a camera 15000 units away gives a scale of 10.
                if (scale == 0)
                {
                    double pixels = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width + System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height) / 2;
                    scale = Math.Sqrt(Math.Pow(viewCamera.Location.X - origin.X, 2) + Math.Pow(viewCamera.Location.Y - origin.Y, 2) + Math.Pow(viewCamera.Location.Z - origin.Z, 2)) / pixels;
                }

                // Pixel X offsets move along the view's X axis, and Y offsets move against its Y
                // axis because screen Y grows downward. With scale 10, a cursor 5 px right of and
                // 3 px below the start gives startPoint + 50 AxisX - 30 AxisY.
                var p1x = startPoint.X + scale * ((mousePoint.X - mousePoints[0].X) * vectX.X - (mousePoint.Y - mousePoints[0].Y) * vectY.X);
                var p1y = startPoint.Y + scale * ((mousePoint.X - mousePoints[0].X) * vectX.Y - (mousePoint.Y - mousePoints[0].Y) * vectY.Y);
                var p1z = startPoint.Z + scale * ((mousePoint.X - mousePoints[0].X) * vectX.Z - (mousePoint.Y - mousePoints[0].Y) * vectY.Z);
                Point p1 = new Point(p1x, p1y, p1z);

                // p2 uses the current event position the same way, while p1 uses the previous one,
                // so consecutive lines join end to start.
                var p2x = startPoint.X + scale * ((mousePoint2.X - mousePoints[0].X) * vectX.X - (mousePoint2.Y - mousePoints[0].Y) * vectY.X);
                var p2y = startPoint.Y + scale * ((mousePoint2.X - mousePoints[0].X) * vectX.Y - (mousePoint2.Y - mousePoints[0].Y) * vectY.Y);
                var p2z = startPoint.Z + scale * ((mousePoint2.X - mousePoints[0].X) * vectX.Z - (mousePoint2.Y - mousePoints[0].Y) * vectY.Z);
                Point p2 = new Point(p2x, p2y, p2z);
                mousePoint = mousePoint2;

                Tekla.Structures.Geometry3d.LineSegment line = new Tekla.Structures.Geometry3d.LineSegment();
                line.Point1 = p1;
                line.Point2 = p2;
                newDrawableObject.Lines.Add(new GraphicLine(line, new Color1(1, 0, 0), GraphicObjectContainer.LineWidth.Normal));
                drawHandler.Draw(newDrawableObject);

                
                // The first move stores both ends, with p1 equal to startPoint; later moves store
                // only p2, since their p1 equals the last stored point. Three moves give four
                // points and later three segments.
                if (markupStorage.PencilPoints.Count == 0)
                {
                    markupStorage.PencilPoints.Add(p1);
                    markupStorage.PencilPoints.Add(p2);

                }
                else
                {
                    markupStorage.PencilPoints.Add(p2);
                }

                
            }

            // A left-button event adds no point of its own: the hook stops and the points
            // collected so far become one polyline markup.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                actHook.Stop();
                markupStorage.PencilToPolyLine();
            }

        }
    }
}
