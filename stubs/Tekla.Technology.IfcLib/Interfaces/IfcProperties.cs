// Stand-in for the IFC model library (Tekla.Technology.IfcLib): property sets, properties and
// quantities.
using System.Collections.Generic;

namespace Tekla.Technology.IfcLib
{
    public interface IIfcPropertySetDefinition : IIfcRoot
    {
    }

    public interface IIfcPropertySet : IIfcPropertySetDefinition
    {
        List<IIfcProperty> HasProperties { get; }
    }

    public interface IIfcProperty : IIfcEntity
    {
        IfcIdentifier Name { get; }
    }

    public interface IIfcSimpleProperty : IIfcProperty
    {
    }

    public interface IIfcPropertySingleValue : IIfcSimpleProperty
    {
        IfcValue NominalValue { get; }
    }

    public interface IIfcComplexProperty : IIfcProperty
    {
        List<IIfcProperty> HasProperties { get; }
    }

    public interface IIfcElementQuantity : IIfcPropertySetDefinition
    {
        List<IIfcPhysicalQuantity> Quantities { get; }
    }

    public interface IIfcPhysicalQuantity : IIfcEntity
    {
        IfcLabel Name { get; }
    }

    public interface IIfcPhysicalComplexQuantity : IIfcPhysicalQuantity
    {
        List<IIfcPhysicalQuantity> HasQuantities { get; }
    }

    public interface IIfcPhysicalSimpleQuantity : IIfcPhysicalQuantity
    {
    }

    public interface IIfcQuantityArea : IIfcPhysicalSimpleQuantity
    {
        IfcAreaMeasure AreaValue { get; }
    }

    public interface IIfcQuantityCount : IIfcPhysicalSimpleQuantity
    {
        IfcCountMeasure CountValue { get; }
    }

    public interface IIfcQuantityLength : IIfcPhysicalSimpleQuantity
    {
        IfcLengthMeasure LengthValue { get; }
    }

    public interface IIfcQuantityTime : IIfcPhysicalSimpleQuantity
    {
        IfcTimeMeasure TimeValue { get; }
    }

    public interface IIfcQuantityVolume : IIfcPhysicalSimpleQuantity
    {
        IfcVolumeMeasure VolumeValue { get; }
    }

    public interface IIfcQuantityWeight : IIfcPhysicalSimpleQuantity
    {
        IfcMassMeasure WeightValue { get; }
    }
}
