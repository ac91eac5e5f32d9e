using Tekla.Structures.Geometry3d;
using Tekla.Technology.IfcLib;

namespace IFCObjectsReader.Data
{
    /// <summary>
    /// Base class for Ifc based structures(IfcBuilding, IfcStorey).
    /// </summary>
    public abstract class IfcEntityBase
    {
        /// <summary>
        /// Gets IFC global unique id.
        /// </summary>
        public string Guid { get; internal set; }

        /// <summary>
        /// Gets IFC entity object name.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets IFC object placement.
        /// </summary>
        public IIfcCartesianPoint Origin { get; internal set; }

        /// <summary>
        /// Gets IFC object directional axis X.
        /// </summary>
        public Vector AxisX { get; internal set; }

        /// <summary>
        /// Gets IFC object directional axis Y.
        /// </summary>
        public Vector AxisY { get; internal set; }

        /// <summary>
        /// Gets IFC object directional axis Z.
        /// </summary>
        public Vector AxisZ { get; internal set; }

        /// <summary>
        /// Gets IFC "Z" coordinate space rotation.
        /// </summary>
        public double CoordSpaceZrotation { get; internal set; }
    }
}
