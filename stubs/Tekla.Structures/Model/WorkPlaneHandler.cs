// Stand-in for the CAD host's Tekla.Structures.Model.WorkPlaneHandler: the model's current work plane.
namespace Tekla.Structures.Model
{
    public class WorkPlaneHandler
    {
        private readonly ModelState model;

        internal WorkPlaneHandler(ModelState model) { this.model = model; }

        public TransformationPlane GetCurrentTransformationPlane() => model.Plane;

        public bool SetCurrentTransformationPlane(TransformationPlane plane)
        {
            if (plane == null) return false;
            model.Plane = plane;
            return true;
        }
    }
}
