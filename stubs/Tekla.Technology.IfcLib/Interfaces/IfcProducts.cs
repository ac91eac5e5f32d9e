// Stand-in for the IFC model library (Tekla.Technology.IfcLib): the rooted objects, products and
// spatial structure of IFC.
using System.Collections.Generic;

namespace Tekla.Technology.IfcLib
{
    public interface IIfcRoot : IIfcEntity
    {
        IfcGloballyUniqueId GlobalId { get; }

        IIfcOwnerHistory OwnerHistory { get; }

        IfcLabel Name { get; }
    }

    public interface IIfcOwnerHistory : IIfcEntity
    {
        IIfcApplication OwningApplication { get; }
    }

    public interface IIfcApplication : IIfcEntity
    {
        IfcLabel ApplicationFullName { get; }
    }

    public interface IIfcObjectDefinition : IIfcRoot
    {
    }

    public interface IIfcProject : IIfcObjectDefinition
    {
        IIfcUnitAssignment UnitsInContext { get; }
    }

    public interface IIfcProduct : IIfcObjectDefinition
    {
        IIfcObjectPlacement ObjectPlacement { get; }

        IIfcProductRepresentation Representation { get; }
    }

    public interface IIfcProductRepresentation : IIfcEntity
    {
        List<IIfcRepresentation> Representations { get; }
    }

    public interface IIfcProxy : IIfcProduct
    {
    }

    public interface IIfcSite : IIfcProduct
    {
        IfcCompoundPlaneAngleMeasure RefLatitude { get; }

        IfcCompoundPlaneAngleMeasure RefLongitude { get; }

        IfcLengthMeasure RefElevation { get; }

        IIfcPostalAddress SiteAddress { get; }
    }

    public interface IIfcBuilding : IIfcProduct
    {
        IIfcPostalAddress BuildingAddress { get; }
    }

    public interface IIfcBuildingStorey : IIfcProduct
    {
        IfcLengthMeasure Elevation { get; }
    }

    /// <summary>
    /// This stub declares no members, although an IFC postal address carries address lines, town,
    /// postal code and country.
    /// </summary>
    public interface IIfcPostalAddress : IIfcEntity
    {
    }

    public interface IIfcElement : IIfcProduct
    {
    }

    public interface IIfcBuildingElement : IIfcElement
    {
    }

    public interface IIfcFooting : IIfcBuildingElement
    {
        IfcFootingTypeEnum PredefinedType { get; }
    }

    public interface IIfcReinforcingElement : IIfcBuildingElement
    {
    }

    public interface IIfcElementAssembly : IIfcElement
    {
    }

    public interface IIfcFeatureElementSubtraction : IIfcElement
    {
    }
}
