// Stand-in for the CAD host's UI ClipPlane: a plane that cuts a view, given by a point on it and its normal,
// both in the current work plane.
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model.UI
{
    public class ClipPlane
    {
        // The view's record of this plane, in global coordinates; null until inserted.
        private ClipPlane record;

        public Point Location { get; set; }

        public Vector UpVector { get; set; }

        public View View { get; set; }

        /// <summary>Adds the plane to its view; false without an open view, a location or a normal.</summary>
        public bool Insert()
        {
            if (View == null || !ViewHandler.IsOpen(View) || Location == null || UpVector == null)
            {
                return false;
            }

            record = new ClipPlane
            {
                View = View,
                Location = ModelState.Current.Plane.ToGlobal(Location),
                UpVector = ModelState.Current.Plane.DirectionToGlobal(UpVector)
            };
            lock (View.ClipPlanes)
            {
                View.ClipPlanes.Add(record);
            }

            return true;
        }

        /// <summary>Removes the plane from its view; false when it isn't there.</summary>
        public bool Delete()
        {
            if (View == null || record == null)
            {
                return false;
            }

            lock (View.ClipPlanes)
            {
                return View.ClipPlanes.Remove(record);
            }
        }

        // A plane of the view as seen from the current work plane.
        internal static ClipPlane FromRecord(ClipPlane record) => new ClipPlane
        {
            record = record,
            View = record.View,
            Location = ModelState.Current.Plane.ToLocal(record.Location),
            UpVector = ModelState.Current.Plane.DirectionToLocal(record.UpVector)
        };
    }
}
