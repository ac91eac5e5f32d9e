using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace IFCObjectsReader.Data
{
    /// <summary>
    /// Object representation.
    /// </summary>
    public class IfcObject
    {
        /// <summary>
        /// Creates data structure.
        /// </summary>
        public IfcObject()
        {
            // Only the property set dictionary and Phase are initialized. CoordinateSystem,
            // ObjectDataList, UdaFromIfc, TransformationHandler and the string fields stay null
            // until set, and LengthFactor stays 0.
            ObjectPropertySetValues = new Dictionary<string, Dictionary<string, IfcObjectPropertySetValue>>();
            Phase = string.Empty;
        }

        /// <summary>
        /// Gets ifc object's coordinate system.
        /// </summary>
        public CoordinateSystem CoordinateSystem { get; set; }

        /// <summary>
        /// Gets the object guid
        /// </summary>
        public string SourceGuid { get; set; }

        /// <summary>
        /// Gets UDA information to be set for the IfcObject
        /// </summary>
        public List<string> UdaFromIfc { get; set; }

        /// <summary>
        /// Gets IFC file's setting from where the object was imported from. 
        /// </summary>
        public string IfcSourceSetting { get; set; }

        /// <summary>
        /// Gets object's length factor.
        /// </summary>
        public double LengthFactor { get; set; }

        /// <summary>
        /// Gets object's angle unit.
        /// </summary>
        public Tekla.Technology.IfcLib.IfcSIUnitName AngleUnit { get; set; }

        /// <summary>
        /// Gets object's geometry informations.
        /// </summary>
        public List<IfcObjectGeometryData> ObjectDataList { get; set; }

        /// <summary>
        /// Gets the object's IfcPropertySets. The set values. A dictionary (HashMap) object that a key and value pair. 
        /// The value is also another dictionary structure containing the property key name -keys and the property values -values.
        /// {"propertySetName1"}, values : {"propertyName", "propertyValue"},{"propertyName", "propertyValue"} ....
        /// {"propertySetName2"}, values : {"propertyName", "propertyValue"},{"propertyName", "propertyValue"} ....
        /// </summary>
        public Dictionary<string, Dictionary<string, IfcObjectPropertySetValue>> ObjectPropertySetValues { get; set; }

        /// <summary>
        /// Gets object IfcPropertySet values phase
        /// </summary>
        public string Phase { get; set; }

        /// <summary>
        /// Gets reference system and its translation values. 
        /// Class that is used to collect transformations that occur from referenced object to its subobjects
        /// Mostly used for IfcMapping transformations that embody the coordinate system rotation and translation
        /// </summary>
        public IFCObjectsReader.Geometry.IfcTransformationHandler TransformationHandler { get; set; }

        /// <summary>
        /// Gets material's name
        /// </summary>
        public string Material { get; set; }

        /// <summary> 
        /// Supported profile types
        /// </summary> 
        public enum EntityTypeEnum
        {
            /// <summary>
            /// Custom profile
            /// </summary>
            IfcCustomShapeProfileDef,
            /// <summary>
            /// Bounding box
            /// </summary>
            IfcObjectBoundingBoxDef,
            /// <summary>
            /// I profile
            /// </summary>
            IfcIShapeProfileDef,
            /// <summary>
            /// L profile
            /// </summary>
            IfcLShapeProfileDef,
            /// <summary>
            /// U profile
            /// </summary>
            IfcUShapeProfileDef,
            /// <summary>
            /// C profile
            /// </summary>
            IfcCShapeProfileDef,
            /// <summary>
            /// Z profile
            /// </summary>
            IfcZShapeProfileDef,
            /// <summary>
            /// T profile
            /// </summary>
            IfcTShapeProfileDef,
            /// <summary>
            /// Circle profile
            /// </summary>
            IfcCircleProfileDef,
            /// <summary>
            /// Hollowcircle profile
            /// </summary>
            IfcCircleHollowProfileDef,
            /// <summary>
            /// Rectangle profile
            /// </summary>
            IfcRectangleProfileDef,
            /// <summary>
            /// Hollow rectangle profile
            /// </summary>
            IfcRectangleHollowProfileDef,
            /// <summary>
            /// IfcEllipseProfileDef
            /// </summary>
            IfcEllipseProfileDef,
            /// <summary>
            /// Profile not defined
            /// </summary>
            NotDefined,
            /// <summary>
            /// Arbitrary profile def
            /// </summary>
            IfcArbitraryShapeProfileDef
        }
    }
}
