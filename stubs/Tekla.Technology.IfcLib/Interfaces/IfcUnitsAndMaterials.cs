// Stand-in for the IFC model library (Tekla.Technology.IfcLib): units and materials.
using System.Collections.Generic;

namespace Tekla.Technology.IfcLib
{
    public interface IIfcUnitAssignment : IIfcEntity
    {
        List<IfcUnit> Units { get; }
    }

    public interface IIfcNamedUnit : IIfcEntity
    {
        IfcUnitEnum UnitType { get; }
    }

    public interface IIfcSIUnit : IIfcNamedUnit
    {
        IfcSIUnitName? Name { get; }

        IfcSIPrefix? Prefix { get; }
    }

    public interface IIfcConversionBasedUnit : IIfcNamedUnit
    {
        IfcLabel Name { get; }

        IIfcMeasureWithUnit ConversionFactor { get; }
    }

    public interface IIfcMeasureWithUnit : IIfcEntity
    {
        IfcValue ValueComponent { get; }

        IfcUnit UnitComponent { get; }
    }

    public interface IIfcMaterial : IIfcEntity
    {
        IfcLabel Name { get; }
    }

    /// <summary>
    /// IFC also gives a material layer LayerThickness; this stub has only Material.
    /// </summary>
    public interface IIfcMaterialLayer : IIfcEntity
    {
        IIfcMaterial Material { get; }
    }

    public interface IIfcMaterialLayerSet : IIfcEntity
    {
        List<IIfcMaterialLayer> MaterialLayers { get; }
    }

    public interface IIfcMaterialLayerSetUsage : IIfcEntity
    {
        IIfcMaterialLayerSet ForLayerSet { get; }
    }

    public interface IIfcMaterialList : IIfcEntity
    {
        List<IIfcMaterial> Materials { get; }
    }
}
