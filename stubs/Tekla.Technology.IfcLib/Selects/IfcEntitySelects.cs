// Stand-in for the IFC model library (Tekla.Technology.IfcLib): the SELECT types whose cases are
// entities. Each one holds the selected instance in the member of its case, and `type` tells the
// case; the other members are null.
namespace Tekla.Technology.IfcLib
{
    public static class IfcAxis2PlacementType
    {
        public enum SelectType
        {
            IfcAxis2Placement2D,
            IfcAxis2Placement3D,
        }
    }

    public class IfcAxis2Placement
    {
        internal IfcAxis2Placement(IIfcEntity entity)
        {
            sIfcAxis2Placement2D = entity as IIfcAxis2Placement2D;
            sIfcAxis2Placement3D = entity as IIfcAxis2Placement3D;
            type = sIfcAxis2Placement2D != null ? IfcAxis2PlacementType.SelectType.IfcAxis2Placement2D : IfcAxis2PlacementType.SelectType.IfcAxis2Placement3D;
        }

        public IfcAxis2PlacementType.SelectType type { get; }

        public IIfcAxis2Placement2D sIfcAxis2Placement2D { get; }

        public IIfcAxis2Placement3D sIfcAxis2Placement3D { get; }
    }

    /// <summary>
    /// IFC also lets a unit be a derived or monetary unit; this stub holds only named units, so
    /// type is always IfcNamedUnit.
    /// </summary>
    public class IfcUnit
    {
        internal IfcUnit(IIfcNamedUnit unit)
        {
            type = Select.IfcNamedUnit;
            sIfcNamedUnit = unit;
        }

        public enum Select
        {
            IfcNamedUnit,
        }

        public Select type { get; }

        public IIfcNamedUnit sIfcNamedUnit { get; }
    }

    public static class IfcLayeredItemType
    {
        public enum SelectType
        {
            IfcRepresentation,
            IfcRepresentationItem,
        }
    }

    public class IfcLayeredItem
    {
        internal IfcLayeredItem(IIfcEntity entity)
        {
            sIfcRepresentation = entity as IIfcRepresentation;
            sIfcRepresentationItem = entity as IIfcRepresentationItem;
            type = sIfcRepresentation != null ? IfcLayeredItemType.SelectType.IfcRepresentation : IfcLayeredItemType.SelectType.IfcRepresentationItem;
        }

        public IfcLayeredItemType.SelectType type { get; }

        public IIfcRepresentation sIfcRepresentation { get; }

        public IIfcRepresentationItem sIfcRepresentationItem { get; }
    }

    /// <summary>
    /// IFC2X3 also allows a CSG primitive as a Boolean operand; this stub has no such case.
    /// </summary>
    public static class IfcBooleanOperandType
    {
        public enum SelectType
        {
            IIfcBooleanResult,
            IIfcSolidModel,
            IIfcHalfSpaceSolid,
        }
    }

    public class IfcBooleanOperand
    {
        internal IfcBooleanOperand(IIfcEntity entity)
        {
            sIfcBooleanResult = entity as IIfcBooleanResult;
            sIfcSolidModel = entity as IIfcSolidModel;
            sIfcHalfSpaceSolid = entity as IIfcHalfSpaceSolid;
            type = sIfcBooleanResult != null ? IfcBooleanOperandType.SelectType.IIfcBooleanResult
                : sIfcSolidModel != null ? IfcBooleanOperandType.SelectType.IIfcSolidModel
                : IfcBooleanOperandType.SelectType.IIfcHalfSpaceSolid;
        }

        public IfcBooleanOperandType.SelectType type { get; }

        public IIfcBooleanResult sIfcBooleanResult { get; }

        public IIfcSolidModel sIfcSolidModel { get; }

        public IIfcHalfSpaceSolid sIfcHalfSpaceSolid { get; }
    }

    public class IfcShell
    {
        internal IfcShell(IIfcEntity entity)
        {
            sIfcOpenShell = entity as IIfcOpenShell;
            sIfcClosedShell = entity as IIfcClosedShell;
        }

        public IIfcOpenShell sIfcOpenShell { get; }

        public IIfcClosedShell sIfcClosedShell { get; }
    }

    public class IfcMaterialSelect
    {
        internal IfcMaterialSelect(IIfcEntity entity)
        {
            sIfcMaterial = entity as IIfcMaterial;
            sIfcMaterialLayer = entity as IIfcMaterialLayer;
            sIfcMaterialLayerSet = entity as IIfcMaterialLayerSet;
            sIfcMaterialLayerSetUsage = entity as IIfcMaterialLayerSetUsage;
            sIfcMaterialList = entity as IIfcMaterialList;
        }

        public IIfcMaterial sIfcMaterial { get; }

        public IIfcMaterialLayer sIfcMaterialLayer { get; }

        public IIfcMaterialLayerSet sIfcMaterialLayerSet { get; }

        public IIfcMaterialLayerSetUsage sIfcMaterialLayerSetUsage { get; }

        public IIfcMaterialList sIfcMaterialList { get; }
    }

    public static class IfcTrimmingSelectType
    {
        public enum SelectType
        {
            IfcCartesianPoint,
            IfcTrimmingSelect_IfcParameterValue,
        }
    }

    public class IfcTrimmingSelect
    {
        internal IfcTrimmingSelect(IIfcCartesianPoint point)
        {
            type = IfcTrimmingSelectType.SelectType.IfcCartesianPoint;
            sIfcCartesianPoint = point;
        }

        internal IfcTrimmingSelect(IfcParameterValue parameter)
        {
            type = IfcTrimmingSelectType.SelectType.IfcTrimmingSelect_IfcParameterValue;
            sIfcParameterValue = parameter;
        }

        public IfcTrimmingSelectType.SelectType type { get; }

        public IIfcCartesianPoint sIfcCartesianPoint { get; }

        public IfcParameterValue sIfcParameterValue { get; }
    }
}
