using Tekla.Structures.Geometry3d;
using Tekla.Technology.IfcLib;

namespace IFCObjectsReader.Data
{
    /// <summary>
    /// Cut plane representation of points and vectors.
    /// Supports half-space solids.
    /// </summary>
    public class IfcCutPlane
    {
        /// <summary>
        /// Gets origin from the cut pane.
        /// </summary>
        public Point Origin { get; set; }

        /// <summary>
        /// Gets axis x from the cut pane.
        /// </summary>
        public Vector AxisX { get; set; }

        /// <summary>
        /// Gets axis y from the cut pane.
        /// </summary>
        public Vector AxisY { get; set; }

        /// <summary>
        /// Gets source from the cut pane.
        /// </summary>
        public IIfcHalfSpaceSolid Source { get; set; }
    }
}
