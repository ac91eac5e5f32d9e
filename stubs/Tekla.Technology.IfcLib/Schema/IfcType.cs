// Stand-in for the IFC model library (Tekla.Technology.IfcLib): entity-type constants under the
// names its readers compare with an entity's ifcType.
namespace Tekla.Technology.IfcLib
{
    public static class IfcType
    {
        public const IfcEntityType IfcBooleanClippingResult = IfcEntityType.IfcBooleanClippingResult;
        public const IfcEntityType IfcOpeningElement = IfcEntityType.IfcOpeningElement;
        public const IfcEntityType IfcExtrudedAreaSolid = IfcEntityType.IfcExtrudedAreaSolid;
        public const IfcEntityType IfcCircleProfileDef = IfcEntityType.IfcCircleProfileDef;
        public const IfcEntityType IfcFooting = IfcEntityType.IfcFooting;
        public const IfcEntityType IfcISShapeProfileDef = IfcEntityType.IfcIShapeProfileDef;
        public const IfcEntityType IfcLShapeProfileDef = IfcEntityType.IfcLShapeProfileDef;
        public const IfcEntityType IfcUShapeProfileDef = IfcEntityType.IfcUShapeProfileDef;
        public const IfcEntityType IfcCShapeProfileDef = IfcEntityType.IfcCShapeProfileDef;
        public const IfcEntityType IfcZShapeProfileDef = IfcEntityType.IfcZShapeProfileDef;
        public const IfcEntityType IfcTShapeProfileDef = IfcEntityType.IfcTShapeProfileDef;
        public const IfcEntityType IfcMember = IfcEntityType.IfcMember;
        public const IfcEntityType IfcPlate = IfcEntityType.IfcPlate;
        public const IfcEntityType IfcGeographicElement = IfcEntityType.IfcGeographicElement;
    }
}
