// Stand-in for the IFC model library (Tekla.Technology.IfcLib): rooted objects, products and
// spatial structure. Attribute positions follow the IFC2X3 schema (IFC4 adds attributes at the
// end of these entities, so the same positions hold).
using System.Collections.Generic;

namespace Tekla.Technology.IfcLib.Entities
{
    internal abstract class Root : Entity, IIfcObjectDefinition
    {
        public IfcGloballyUniqueId GlobalId { get; private set; }

        public IIfcOwnerHistory OwnerHistory { get; private set; }

        public IfcLabel Name { get; private set; }

        protected override void Bind()
        {
            string guid = Str(0);
            GlobalId = guid == null ? null : new IfcGloballyUniqueId(guid);
            OwnerHistory = Ref<IIfcOwnerHistory>(1);
            Name = Label(2);
        }
    }

    internal class OwnerHistory : Entity, IIfcOwnerHistory
    {
        public IIfcApplication OwningApplication { get; private set; }

        protected override void Bind()
        {
            OwningApplication = Ref<IIfcApplication>(1);
        }
    }

    internal class Application : Entity, IIfcApplication
    {
        public IfcLabel ApplicationFullName { get; private set; }

        protected override void Bind()
        {
            ApplicationFullName = Label(2);
        }
    }

    internal class Project : Root, IIfcProject
    {
        public IIfcUnitAssignment UnitsInContext { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            UnitsInContext = Ref<IIfcUnitAssignment>(8);
        }
    }

    internal class Product : Root, IIfcProduct
    {
        public IIfcObjectPlacement ObjectPlacement { get; private set; }

        public IIfcProductRepresentation Representation { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            ObjectPlacement = Ref<IIfcObjectPlacement>(5);
            Representation = Ref<IIfcProductRepresentation>(6);
        }
    }

    internal class ProductDefinitionShape : Entity, IIfcProductRepresentation
    {
        public List<IIfcRepresentation> Representations { get; private set; }

        protected override void Bind()
        {
            Representations = Refs<IIfcRepresentation>(2);
        }
    }

    internal class Proxy : Product, IIfcProxy
    {
    }

    internal class Site : Product, IIfcSite
    {
        public IfcCompoundPlaneAngleMeasure RefLatitude { get; private set; }

        public IfcCompoundPlaneAngleMeasure RefLongitude { get; private set; }

        public IfcLengthMeasure RefElevation { get; private set; }

        public IIfcPostalAddress SiteAddress { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            RefLatitude = Angle(9);
            RefLongitude = Angle(10);
            RefElevation = Length(11);
            SiteAddress = Ref<IIfcPostalAddress>(13);
        }

        private IfcCompoundPlaneAngleMeasure Angle(int i)
        {
            List<double> parts = Reals(i);
            return parts == null ? null : new IfcCompoundPlaneAngleMeasure(parts.ConvertAll(p => (int)p));
        }
    }

    internal class Building : Product, IIfcBuilding
    {
        public IIfcPostalAddress BuildingAddress { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            BuildingAddress = Ref<IIfcPostalAddress>(11);
        }
    }

    internal class BuildingStorey : Product, IIfcBuildingStorey
    {
        public IfcLengthMeasure Elevation { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            Elevation = Length(9);
        }
    }

    internal class PostalAddress : Entity, IIfcPostalAddress
    {
        /// <summary>
        /// This stub reads none of the address's attributes, although an IFC postal address carries
        /// address lines, town, region, postal code and country.
        /// </summary>
        protected override void Bind()
        {
        }
    }

    internal class Element : Product, IIfcElement
    {
    }

    internal class BuildingElement : Element, IIfcBuildingElement
    {
    }

    internal class Footing : BuildingElement, IIfcFooting
    {
        public IfcFootingTypeEnum PredefinedType { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            PredefinedType = Enum<IfcFootingTypeEnum>(8) ?? IfcFootingTypeEnum.NOTDEFINED;
        }
    }

    internal class ReinforcingElement : BuildingElement, IIfcReinforcingElement
    {
    }

    internal class ElementAssembly : Element, IIfcElementAssembly
    {
    }

    internal class FeatureElementSubtraction : Element, IIfcFeatureElementSubtraction
    {
    }
}
