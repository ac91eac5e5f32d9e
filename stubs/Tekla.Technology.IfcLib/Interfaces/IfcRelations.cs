// Stand-in for the IFC model library (Tekla.Technology.IfcLib): the relationships that 001 follows.
using System.Collections.Generic;

namespace Tekla.Technology.IfcLib
{
    public interface IIfcRelAggregatesIFC2X3 : IIfcRoot
    {
        IIfcObjectDefinition RelatingObject { get; }

        List<IIfcObjectDefinition> RelatedObjects { get; }
    }

    public interface IIfcRelContainedInSpatialStructure : IIfcRoot
    {
        List<IIfcProduct> RelatedElements { get; }

        IIfcProduct RelatingStructure { get; }
    }

    public interface IIfcRelVoidsElement : IIfcRoot
    {
        IIfcProduct RelatingBuildingElement { get; }

        IIfcFeatureElementSubtraction RelatedOpeningElement { get; }
    }

    public interface IIfcRelAssociatesMaterial : IIfcRoot
    {
        List<IIfcRoot> RelatedObjects { get; }

        IfcMaterialSelect RelatingMaterial { get; }
    }

    public interface IIfcRelDefinesByProperties : IIfcRoot
    {
        List<IIfcObjectDefinition> RelatedObjects { get; }

        IIfcPropertySetDefinition RelatingPropertyDefinition { get; }
    }

    public interface IIfcPresentationLayerAssignmentIFC2X3 : IIfcEntity
    {
        IfcLabel Name { get; }

        List<IfcLayeredItem> AssignedItems { get; }
    }
}
