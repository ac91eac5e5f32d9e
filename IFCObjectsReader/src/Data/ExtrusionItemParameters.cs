using System.Collections.Generic;
using Tekla.Technology.IfcLib;

namespace IFCObjectsReader.Data
{
    /// <summary>
    /// Class for defining parameters for extruded item
    /// </summary>
    public class ExtrusionItemParameters
    {
        /// <summary>
        /// Constructor for extrusion
        /// </summary>
        /// <param name="placement">Ifc placement</param>
        /// <param name="mappingTarget">Ifc mapping target</param>
        /// <param name="ifcRepresentationItem">Ifc representation item</param>
        public ExtrusionItemParameters(IIfcObjectPlacement placement, IIfcCartesianTransformationOperator3D mappingTarget, 
                                       IIfcRepresentationItem ifcRepresentationItem)
        {
            // Only the representation item, placement and mapping target come from the caller. The
            // other values stay null, zero or false until filled in.
            // ProfileTransformationOperators and ExtrusionLength are not set here and stay null.
            IfcRepresentationItem = ifcRepresentationItem;
            ObjectPlacement = placement;
            MappingTarget = mappingTarget;
            Position = null;
            ExtrusionDirection = null;
            Profile = null;
            ProfilePosition = null;
            IsOpeningElement = false;
            Axis = null;
            Angle = 0;
            // Starts as an empty list, so callers can add cut planes without a null check.
            CutPlanes = new List<IfcCutPlane>();
        }

        #region Getters and setters

        /// <summary>
        /// Gets the value indicating whether has valid IfcParameterizedProfileDef 
        /// </summary>
        public bool HasParametricProfile
        {
            //in order to be parameterized profile and valid it must not be of type IfcArbitraryProfileDef
            get
            {
                // This is true for any IIfcParameterizedProfileDef and false for a null or any
                // other profile type.
                return (Profile is IIfcParameterizedProfileDef);
            }
        }

        /// <summary>
        /// Gets or sets ifc IfcRepresentationItem instance
        /// </summary>
        public IIfcRepresentationItem IfcRepresentationItem { get; set; }

        /// <summary>
        /// Gets or sets ifc IfcObjectPlacement instance
        /// </summary>
        public IIfcObjectPlacement ObjectPlacement { get; set; }

        /// <summary>
        /// Gets or sets ifc IfcCartesianTransformationOperator3D instance
        /// </summary>
        public IIfcCartesianTransformationOperator3D MappingTarget { get; set; }

        /// <summary>
        /// Gets or sets ifc IfcAxis2Placement3D position instance
        /// </summary>
        public IIfcAxis2Placement3D Position { get; set; }

        /// <summary>
        /// Gets or sets ifc IfcDirection extrusion direction instance
        /// </summary>
        public IIfcDirection ExtrusionDirection { get; set; }

        /// <summary>
        /// Gets or sets ifc IfcProfileDef profile
        /// </summary>
        public IIfcProfileDef Profile { get; set; }

        /// <summary>
        /// Gets or sets 2D position
        /// </summary>
        public IIfcAxis2Placement2D ProfilePosition { get; set; }

        /// <summary>
        /// Gets or sets list of 2d transfomration operators
        /// </summary>
        public List<IIfcCartesianTransformationOperator2D> ProfileTransformationOperators { get; set; }

        /// <summary>
        /// Gets or sets extrusion length
        /// </summary>
        public IfcPositiveLengthMeasure ExtrusionLength { get; set; }

        /// <summary>
        /// Gets or sets whether opening element
        /// </summary>
        public bool IsOpeningElement { get; set; }

        /// <summary>
        /// Gets or sets axis for revolution
        /// </summary>
        public IIfcAxis1Placement Axis { get; set; }

        /// <summary>
        /// Gets or sets angle for revolution
        /// </summary>
        public double Angle { get; set; }

        /// <summary>
        /// Gets or sets cut planes
        /// </summary>
        public List<IfcCutPlane> CutPlanes { get; set; }

        #endregion
    }
}
