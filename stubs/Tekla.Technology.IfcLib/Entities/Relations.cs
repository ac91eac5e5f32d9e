// Stand-in for the IFC model library (Tekla.Technology.IfcLib): relationships, property sets,
// quantities, units and materials, by their IFC2X3 attribute positions.
using System.Collections.Generic;

namespace Tekla.Technology.IfcLib.Entities
{
    internal class RelAggregates : Root, IIfcRelAggregatesIFC2X3
    {
        public IIfcObjectDefinition RelatingObject { get; private set; }

        public List<IIfcObjectDefinition> RelatedObjects { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            RelatingObject = Ref<IIfcObjectDefinition>(4);
            RelatedObjects = Refs<IIfcObjectDefinition>(5);
        }
    }

    internal class RelContainedInSpatialStructure : Root, IIfcRelContainedInSpatialStructure
    {
        public List<IIfcProduct> RelatedElements { get; private set; }

        public IIfcProduct RelatingStructure { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            RelatedElements = Refs<IIfcProduct>(4);
            RelatingStructure = Ref<IIfcProduct>(5);
        }
    }

    internal class RelVoidsElement : Root, IIfcRelVoidsElement
    {
        public IIfcProduct RelatingBuildingElement { get; private set; }

        public IIfcFeatureElementSubtraction RelatedOpeningElement { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            RelatingBuildingElement = Ref<IIfcProduct>(4);
            RelatedOpeningElement = Ref<IIfcFeatureElementSubtraction>(5);
        }
    }

    internal class RelAssociatesMaterial : Root, IIfcRelAssociatesMaterial
    {
        public List<IIfcRoot> RelatedObjects { get; private set; }

        public IfcMaterialSelect RelatingMaterial { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            RelatedObjects = Refs<IIfcRoot>(4);
            IIfcEntity material = Ref<IIfcEntity>(5);
            RelatingMaterial = material == null ? null : new IfcMaterialSelect(material);
        }
    }

    internal class RelDefinesByProperties : Root, IIfcRelDefinesByProperties
    {
        public List<IIfcObjectDefinition> RelatedObjects { get; private set; }

        public IIfcPropertySetDefinition RelatingPropertyDefinition { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            RelatedObjects = Refs<IIfcObjectDefinition>(4);
            RelatingPropertyDefinition = Ref<IIfcPropertySetDefinition>(5);
        }
    }

    internal class PresentationLayerAssignment : Entity, IIfcPresentationLayerAssignmentIFC2X3
    {
        public IfcLabel Name { get; private set; }

        public List<IfcLayeredItem> AssignedItems { get; private set; }

        protected override void Bind()
        {
            Name = Label(0);
            AssignedItems = Selects(2, item => new IfcLayeredItem(item));
        }
    }

    internal class PropertySet : Root, IIfcPropertySet
    {
        public List<IIfcProperty> HasProperties { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            HasProperties = Refs<IIfcProperty>(4);
        }
    }

    internal class ElementQuantity : Root, IIfcElementQuantity
    {
        public List<IIfcPhysicalQuantity> Quantities { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            Quantities = Refs<IIfcPhysicalQuantity>(5);
        }
    }

    internal class PropertySingleValue : Entity, IIfcPropertySingleValue
    {
        public IfcIdentifier Name { get; private set; }

        public IfcValue NominalValue { get; private set; }

        protected override void Bind()
        {
            // This stub does not read the optional Unit at position 3 of the IFC property.
            Name = new IfcIdentifier(Str(0));
            NominalValue = IfcValue.From(Raw(2));
        }
    }

    internal class ComplexProperty : Entity, IIfcComplexProperty
    {
        public IfcIdentifier Name { get; private set; }

        public List<IIfcProperty> HasProperties { get; private set; }

        protected override void Bind()
        {
            Name = new IfcIdentifier(Str(0));
            HasProperties = Refs<IIfcProperty>(3);
        }
    }

    internal class PhysicalComplexQuantity : Entity, IIfcPhysicalComplexQuantity
    {
        public IfcLabel Name { get; private set; }

        public List<IIfcPhysicalQuantity> HasQuantities { get; private set; }

        protected override void Bind()
        {
            Name = Label(0);
            HasQuantities = Refs<IIfcPhysicalQuantity>(2);
        }
    }

    internal abstract class SimpleQuantity : Entity, IIfcPhysicalSimpleQuantity
    {
        public IfcLabel Name { get; private set; }

        protected double Value { get; private set; }

        protected override void Bind()
        {
            Name = Label(0);
            // This stub does not read the optional Unit at position 2 of an IFC quantity.
            Value = Real(3) ?? 0;
        }
    }

    internal class QuantityArea : SimpleQuantity, IIfcQuantityArea
    {
        public IfcAreaMeasure AreaValue { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            AreaValue = new IfcAreaMeasure(Value);
        }
    }

    internal class QuantityCount : SimpleQuantity, IIfcQuantityCount
    {
        public IfcCountMeasure CountValue { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            CountValue = new IfcCountMeasure(Value);
        }
    }

    internal class QuantityLength : SimpleQuantity, IIfcQuantityLength
    {
        public IfcLengthMeasure LengthValue { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            LengthValue = new IfcLengthMeasure(Value);
        }
    }

    internal class QuantityTime : SimpleQuantity, IIfcQuantityTime
    {
        public IfcTimeMeasure TimeValue { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            TimeValue = new IfcTimeMeasure(Value);
        }
    }

    internal class QuantityVolume : SimpleQuantity, IIfcQuantityVolume
    {
        public IfcVolumeMeasure VolumeValue { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            VolumeValue = new IfcVolumeMeasure(Value);
        }
    }

    internal class QuantityWeight : SimpleQuantity, IIfcQuantityWeight
    {
        public IfcMassMeasure WeightValue { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            WeightValue = new IfcMassMeasure(Value);
        }
    }

    internal class UnitAssignment : Entity, IIfcUnitAssignment
    {
        public List<IfcUnit> Units { get; private set; }

        protected override void Bind()
        {
            Units = Refs<IIfcNamedUnit>(0).ConvertAll(unit => new IfcUnit(unit));
        }
    }

    internal class SIUnit : Entity, IIfcSIUnit
    {
        public IfcUnitEnum UnitType { get; private set; }

        public IfcSIUnitName? Name { get; private set; }

        public IfcSIPrefix? Prefix { get; private set; }

        protected override void Bind()
        {
            UnitType = Enum<IfcUnitEnum>(1) ?? IfcUnitEnum.USERDEFINED;
            Prefix = Enum<IfcSIPrefix>(2, "IFC_");
            Name = Enum<IfcSIUnitName>(3, "IFC_");
        }
    }

    internal class ConversionBasedUnit : Entity, IIfcConversionBasedUnit
    {
        public IfcUnitEnum UnitType { get; private set; }

        public IfcLabel Name { get; private set; }

        public IIfcMeasureWithUnit ConversionFactor { get; private set; }

        protected override void Bind()
        {
            UnitType = Enum<IfcUnitEnum>(1) ?? IfcUnitEnum.USERDEFINED;
            Name = Label(2);
            ConversionFactor = Ref<IIfcMeasureWithUnit>(3);
        }
    }

    internal class MeasureWithUnit : Entity, IIfcMeasureWithUnit
    {
        public IfcValue ValueComponent { get; private set; }

        public IfcUnit UnitComponent { get; private set; }

        protected override void Bind()
        {
            ValueComponent = IfcValue.From(Raw(0));
            IIfcNamedUnit unit = Ref<IIfcNamedUnit>(1);
            UnitComponent = unit == null ? null : new IfcUnit(unit);
        }
    }

    internal class Material : Entity, IIfcMaterial
    {
        public IfcLabel Name { get; private set; }

        protected override void Bind()
        {
            Name = Label(0);
        }
    }

    internal class MaterialLayer : Entity, IIfcMaterialLayer
    {
        public IIfcMaterial Material { get; private set; }

        protected override void Bind()
        {
            // Only the material is read. LayerThickness and IsVentilated, at positions 1 and 2 in
            // IFC, are left out by this stub.
            Material = Ref<IIfcMaterial>(0);
        }
    }

    internal class MaterialLayerSet : Entity, IIfcMaterialLayerSet
    {
        public List<IIfcMaterialLayer> MaterialLayers { get; private set; }

        protected override void Bind()
        {
            MaterialLayers = Refs<IIfcMaterialLayer>(0);
        }
    }

    internal class MaterialLayerSetUsage : Entity, IIfcMaterialLayerSetUsage
    {
        public IIfcMaterialLayerSet ForLayerSet { get; private set; }

        protected override void Bind()
        {
            // This stub reads only the layer set, not the direction, sense or offset from the
            // reference line that IFC gives a usage.
            ForLayerSet = Ref<IIfcMaterialLayerSet>(0);
        }
    }

    internal class MaterialList : Entity, IIfcMaterialList
    {
        public List<IIfcMaterial> Materials { get; private set; }

        protected override void Bind()
        {
            Materials = Refs<IIfcMaterial>(0);
        }
    }
}
