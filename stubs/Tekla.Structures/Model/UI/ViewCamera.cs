// Stand-in for the CAD host's UI ViewCamera: reads (Select) and sets (Modify) the camera of a view, in the
// current work plane.
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model.UI
{
    public class ViewCamera
    {
        public View View { get; set; }

        public Vector DirectionVector { get; set; }

        public Point Location { get; set; }

        public Vector UpVector { get; set; }

        /// <summary>The opening angle of a perspective view, in radians.</summary>
        public double FieldOfView { get; set; }

        public double ZoomFactor { get; set; }

        /// <summary>Reads the camera of the view; false without an open view.</summary>
        public bool Select()
        {
            if (View == null || !ViewHandler.IsOpen(View))
            {
                return false;
            }

            DirectionVector = ModelState.Current.Plane.DirectionToLocal(View.CameraDirection);
            Location = ModelState.Current.Plane.ToLocal(View.CameraLocation);
            UpVector = ModelState.Current.Plane.DirectionToLocal(View.CameraUp);
            FieldOfView = View.FieldOfView;
            ZoomFactor = View.ZoomFactor;
            return true;
        }

        /// <summary>Sets the camera of the view; false without an open view or with a zero direction or up vector.</summary>
        public bool Modify()
        {
            if (View == null || !ViewHandler.IsOpen(View) || DirectionVector == null || Location == null || UpVector == null
                || DirectionVector.GetLength() == 0 || UpVector.GetLength() == 0)
            {
                return false;
            }

            View.CameraDirection = ModelState.Current.Plane.DirectionToGlobal(DirectionVector);
            View.CameraLocation = ModelState.Current.Plane.ToGlobal(Location);
            View.CameraUp = ModelState.Current.Plane.DirectionToGlobal(UpVector);
            View.FieldOfView = FieldOfView;
            View.ZoomFactor = ZoomFactor;
            return true;
        }
    }
}
