// Stand-in for the CAD host's UI ViewHandler: the host's open model views and which of them are selected.
// Open, Select and CloseAll are the host's side: a caller opens and selects views with them.
using System;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model.UI
{
    public static class ViewHandler
    {
        private static readonly object sync = new object();
        private static readonly List<View> open = new List<View>();
        private static readonly List<View> selected = new List<View>();
        private static int lastId;

        /// <summary>Opens the view (giving it an ID) and selects it when asked; returns it.</summary>
        public static View Open(View view, bool select = false)
        {
            lock (sync)
            {
                if (!open.Contains(view))
                {
                    view.Identifier = new Identifier { ID = ++lastId };
                    open.Add(view);
                }

                if (select && !selected.Contains(view))
                {
                    selected.Add(view);
                }
            }

            return view;
        }

        /// <summary>Selects these open views and no others.</summary>
        public static void Select(params View[] views)
        {
            lock (sync)
            {
                selected.Clear();
                selected.AddRange(views.Where(open.Contains).Distinct());
            }
        }

        /// <summary>Closes every view; their IDs go back to 0.</summary>
        public static void CloseAll()
        {
            lock (sync)
            {
                foreach (var view in open)
                {
                    view.Identifier = new Identifier();
                }

                open.Clear();
                selected.Clear();
            }
        }

        public static ModelViewEnumerator GetVisibleViews()
        {
            lock (sync)
            {
                return new ModelViewEnumerator(open);
            }
        }

        public static ModelViewEnumerator GetSelectedViews()
        {
            lock (sync)
            {
                return new ModelViewEnumerator(selected);
            }
        }

        /// <summary>
        /// Moves the camera back along its direction until the box's bounding sphere fills the field of view;
        /// false when the view isn't open.
        /// </summary>
        public static bool ZoomToBoundingBox(View view, AABB box)
        {
            if (view == null || box == null || !IsOpen(view))
            {
                return false;
            }

            var min = ModelState.Current.Plane.ToGlobal(box.MinPoint);
            var max = ModelState.Current.Plane.ToGlobal(box.MaxPoint);
            var center = new Point((min.X + max.X) / 2, (min.Y + max.Y) / 2, (min.Z + max.Z) / 2);
            var radius = Distance.PointToPoint(min, max) / 2;
            var halfAngle = view.FieldOfView > 0 && view.FieldOfView < Math.PI ? view.FieldOfView / 2 : Math.PI / 8;
            var distance = radius / Math.Sin(halfAngle);
            view.CameraLocation = center - (Point)(view.CameraDirection.GetNormal() * distance);
            return true;
        }

        /// <summary>True when the view is open.</summary>
        public static bool RedrawView(View view) => IsOpen(view);

        internal static bool IsOpen(View view)
        {
            lock (sync)
            {
                return open.Contains(view);
            }
        }
    }
}
