// Stand-in for the IFC model library (Tekla.Technology.IfcLib): placements, representations,
// solids, half spaces and boundary representations, by their IFC2X3 attribute positions.
using System.Collections.Generic;

namespace Tekla.Technology.IfcLib.Entities
{
    internal class RepresentationItem : Entity, IIfcRepresentationItem
    {
        protected override void Bind()
        {
        }
    }

    internal class GeometricItem : RepresentationItem, IIfcGeometricRepresentationItem
    {
    }

    internal class LocalPlacement : Entity, IIfcLocalPlacement
    {
        public IIfcObjectPlacement PlacementRelTo { get; private set; }

        public IfcAxis2Placement RelativePlacement { get; private set; }

        protected override void Bind()
        {
            PlacementRelTo = Ref<IIfcObjectPlacement>(0);
            RelativePlacement = new IfcAxis2Placement(Ref<IIfcEntity>(1));
        }
    }

    internal class CartesianPoint : GeometricItem, IIfcCartesianPoint
    {
        public List<IfcLengthMeasure> Coordinates { get; private set; }

        protected override void Bind()
        {
            Coordinates = Reals(0).ConvertAll(c => new IfcLengthMeasure(c));
        }
    }

    internal class Direction : GeometricItem, IIfcDirection
    {
        public List<double> DirectionRatios { get; private set; }

        protected override void Bind()
        {
            DirectionRatios = Reals(0);
        }
    }

    internal class Vector : GeometricItem, IIfcVector
    {
        public IIfcDirection Orientation { get; private set; }

        protected override void Bind()
        {
            Orientation = Ref<IIfcDirection>(0);
        }
    }

    internal class Axis1Placement : GeometricItem, IIfcAxis1Placement
    {
        public IIfcCartesianPoint Location { get; private set; }

        public IIfcDirection Axis { get; private set; }

        protected override void Bind()
        {
            Location = Ref<IIfcCartesianPoint>(0);
            Axis = Ref<IIfcDirection>(1);
        }
    }

    internal class Axis2Placement2D : GeometricItem, IIfcAxis2Placement2D
    {
        public IIfcCartesianPoint Location { get; private set; }

        public IIfcDirection RefDirection { get; private set; }

        protected override void Bind()
        {
            Location = Ref<IIfcCartesianPoint>(0);
            RefDirection = Ref<IIfcDirection>(1);
        }
    }

    internal class Axis2Placement3D : GeometricItem, IIfcAxis2Placement3D
    {
        public IIfcCartesianPoint Location { get; private set; }

        public IIfcDirection Axis { get; private set; }

        public IIfcDirection RefDirection { get; private set; }

        protected override void Bind()
        {
            Location = Ref<IIfcCartesianPoint>(0);
            Axis = Ref<IIfcDirection>(1);
            RefDirection = Ref<IIfcDirection>(2);
        }
    }

    internal class CartesianTransformationOperator2D : GeometricItem, IIfcCartesianTransformationOperator2D
    {
        public IIfcDirection Axis1 { get; private set; }

        public IIfcDirection Axis2 { get; private set; }

        public IIfcCartesianPoint LocalOrigin { get; private set; }

        public double? Scale { get; private set; }

        protected override void Bind()
        {
            Axis1 = Ref<IIfcDirection>(0);
            Axis2 = Ref<IIfcDirection>(1);
            LocalOrigin = Ref<IIfcCartesianPoint>(2);
            Scale = Real(3);
        }
    }

    internal class CartesianTransformationOperator3D : CartesianTransformationOperator2D, IIfcCartesianTransformationOperator3D
    {
        public IIfcDirection Axis3 { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            Axis3 = Ref<IIfcDirection>(4);
        }
    }

    internal class CartesianTransformationOperator3DnonUniform : CartesianTransformationOperator3D, IIfcCartesianTransformationOperator3DnonUniform
    {
        public double? Scale2 { get; private set; }

        public double? Scale3 { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            Scale2 = Real(5);
            Scale3 = Real(6);
        }
    }

    internal class ShapeRepresentation : Entity, IIfcRepresentation
    {
        public IfcLabel RepresentationType { get; private set; }

        public List<IIfcRepresentationItem> Items { get; private set; }

        protected override void Bind()
        {
            RepresentationType = Label(2);
            Items = Refs<IIfcRepresentationItem>(3);
        }
    }

    internal class RepresentationMap : Entity, IIfcRepresentationMap
    {
        public IIfcRepresentation MappedRepresentation { get; private set; }

        protected override void Bind()
        {
            MappedRepresentation = Ref<IIfcRepresentation>(1);
        }
    }

    internal class StyledItem : RepresentationItem, IIfcStyledItem
    {
        public IIfcRepresentationItem Item { get; private set; }

        protected override void Bind()
        {
            Item = Ref<IIfcRepresentationItem>(0);
        }
    }

    internal class MappedItem : RepresentationItem, IIfcMappedItem
    {
        public IIfcRepresentationMap MappingSource { get; private set; }

        public IIfcCartesianTransformationOperator MappingTarget { get; private set; }

        protected override void Bind()
        {
            MappingSource = Ref<IIfcRepresentationMap>(0);
            MappingTarget = Ref<IIfcCartesianTransformationOperator>(1);
        }
    }

    internal class BooleanResult : GeometricItem, IIfcBooleanResult
    {
        public IfcBooleanOperator Operator { get; private set; }

        public IfcBooleanOperand FirstOperand { get; private set; }

        public IfcBooleanOperand SecondOperand { get; private set; }

        protected override void Bind()
        {
            Operator = Enum<IfcBooleanOperator>(0) ?? IfcBooleanOperator.DIFFERENCE;
            FirstOperand = new IfcBooleanOperand(Ref<IIfcEntity>(1));
            SecondOperand = new IfcBooleanOperand(Ref<IIfcEntity>(2));
        }
    }

    internal class HalfSpaceSolid : GeometricItem, IIfcHalfSpaceSolid
    {
        public IIfcSurface BaseSurface { get; private set; }

        public bool? AgreementFlag { get; private set; }

        protected override void Bind()
        {
            BaseSurface = Ref<IIfcSurface>(0);
            AgreementFlag = Bool(1);
        }
    }

    internal class Plane : GeometricItem, IIfcPlane
    {
        public IIfcAxis2Placement3D Position { get; private set; }

        protected override void Bind()
        {
            Position = Ref<IIfcAxis2Placement3D>(0);
        }
    }

    internal class ExtrudedAreaSolid : GeometricItem, IIfcExtrudedAreaSolid
    {
        public IIfcProfileDef SweptArea { get; private set; }

        public IIfcAxis2Placement3D Position { get; private set; }

        public IIfcDirection ExtrudedDirection { get; private set; }

        public IfcPositiveLengthMeasure Depth { get; private set; }

        protected override void Bind()
        {
            SweptArea = Ref<IIfcProfileDef>(0);
            Position = Ref<IIfcAxis2Placement3D>(1);
            ExtrudedDirection = Ref<IIfcDirection>(2);
            Depth = PositiveLength(3);
        }
    }

    internal class RevolvedAreaSolid : GeometricItem, IIfcRevolvedAreaSolid
    {
        public IIfcProfileDef SweptArea { get; private set; }

        public IIfcAxis2Placement3D Position { get; private set; }

        public IIfcAxis1Placement Axis { get; private set; }

        public IfcPlaneAngleMeasure Angle { get; private set; }

        protected override void Bind()
        {
            SweptArea = Ref<IIfcProfileDef>(0);
            Position = Ref<IIfcAxis2Placement3D>(1);
            Axis = Ref<IIfcAxis1Placement>(2);
            Angle = new IfcPlaneAngleMeasure(Real(3) ?? 0);
        }
    }

    internal class FacetedBrep : GeometricItem, IIfcFacetedBrep
    {
        public IIfcClosedShell Outer { get; private set; }

        protected override void Bind()
        {
            Outer = Ref<IIfcClosedShell>(0);
        }
    }

    internal class SectionedSpine : GeometricItem, IIfcSectionedSpine
    {
        public IIfcCompositeCurve SpineCurve { get; private set; }

        public List<IIfcProfileDef> CrossSections { get; private set; }

        public List<IIfcAxis2Placement3D> CrossSectionPositions { get; private set; }

        protected override void Bind()
        {
            SpineCurve = Ref<IIfcCompositeCurve>(0);
            CrossSections = Refs<IIfcProfileDef>(1);
            CrossSectionPositions = Refs<IIfcAxis2Placement3D>(2);
        }
    }

    internal class ShellBasedSurfaceModel : GeometricItem, IIfcShellBasedSurfaceModel
    {
        public List<IfcShell> SbsmBoundary { get; private set; }

        protected override void Bind()
        {
            SbsmBoundary = Selects(0, shell => new IfcShell(shell));
        }
    }

    internal class ClosedShell : Entity, IIfcClosedShell
    {
        public List<IIfcFace> CfsFaces { get; private set; }

        protected override void Bind()
        {
            CfsFaces = Refs<IIfcFace>(0);
        }
    }

    internal class OpenShell : Entity, IIfcOpenShell
    {
        public List<IIfcFace> CfsFaces { get; private set; }

        protected override void Bind()
        {
            CfsFaces = Refs<IIfcFace>(0);
        }
    }

    internal class Face : Entity, IIfcFace
    {
        public List<IIfcFaceBound> Bounds { get; private set; }

        protected override void Bind()
        {
            Bounds = Refs<IIfcFaceBound>(0);
        }
    }

    internal class FaceBound : Entity, IIfcFaceBound
    {
        public IIfcLoop Bound { get; private set; }

        protected override void Bind()
        {
            Bound = Ref<IIfcLoop>(0);
        }
    }

    internal class PolyLoop : Entity, IIfcPolyLoop
    {
        public List<IIfcCartesianPoint> Polygon { get; private set; }

        protected override void Bind()
        {
            Polygon = Refs<IIfcCartesianPoint>(0);
        }
    }
}
