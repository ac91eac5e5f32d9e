// Stand-in for the IFC model library (Tekla.Technology.IfcLib): shape representations, their items,
// solids, half spaces and boundary representations.
using System.Collections.Generic;

namespace Tekla.Technology.IfcLib
{
    public interface IIfcRepresentation : IIfcEntity
    {
        IfcLabel RepresentationType { get; }

        List<IIfcRepresentationItem> Items { get; }
    }

    public interface IIfcRepresentationMap : IIfcEntity
    {
        IIfcRepresentation MappedRepresentation { get; }
    }

    public interface IIfcRepresentationItem : IIfcEntity
    {
    }

    public interface IIfcGeometricRepresentationItem : IIfcRepresentationItem
    {
    }

    public interface IIfcStyledItem : IIfcRepresentationItem
    {
        IIfcRepresentationItem Item { get; }
    }

    public interface IIfcMappedItem : IIfcRepresentationItem
    {
        IIfcRepresentationMap MappingSource { get; }

        IIfcCartesianTransformationOperator MappingTarget { get; }
    }

    public interface IIfcBooleanResult : IIfcGeometricRepresentationItem
    {
        IfcBooleanOperator Operator { get; }

        IfcBooleanOperand FirstOperand { get; }

        IfcBooleanOperand SecondOperand { get; }
    }

    public interface IIfcSolidModel : IIfcGeometricRepresentationItem
    {
    }

    public interface IIfcExtrudedAreaSolid : IIfcSolidModel
    {
        IIfcProfileDef SweptArea { get; }

        IIfcAxis2Placement3D Position { get; }

        IIfcDirection ExtrudedDirection { get; }

        IfcPositiveLengthMeasure Depth { get; }
    }

    public interface IIfcRevolvedAreaSolid : IIfcSolidModel
    {
        IIfcProfileDef SweptArea { get; }

        IIfcAxis2Placement3D Position { get; }

        IIfcAxis1Placement Axis { get; }

        IfcPlaneAngleMeasure Angle { get; }
    }

    public interface IIfcFacetedBrep : IIfcSolidModel
    {
        IIfcClosedShell Outer { get; }
    }

    public interface IIfcSectionedSpine : IIfcGeometricRepresentationItem
    {
        IIfcCompositeCurve SpineCurve { get; }

        List<IIfcProfileDef> CrossSections { get; }

        List<IIfcAxis2Placement3D> CrossSectionPositions { get; }
    }

    public interface IIfcHalfSpaceSolid : IIfcGeometricRepresentationItem
    {
        IIfcSurface BaseSurface { get; }

        bool? AgreementFlag { get; }
    }

    public interface IIfcSurface : IIfcGeometricRepresentationItem
    {
    }

    public interface IIfcPlane : IIfcSurface
    {
        IIfcAxis2Placement3D Position { get; }
    }

    public interface IIfcShellBasedSurfaceModel : IIfcGeometricRepresentationItem
    {
        List<IfcShell> SbsmBoundary { get; }
    }

    public interface IIfcConnectedFaceSet : IIfcEntity
    {
        List<IIfcFace> CfsFaces { get; }
    }

    public interface IIfcClosedShell : IIfcConnectedFaceSet
    {
    }

    public interface IIfcOpenShell : IIfcConnectedFaceSet
    {
    }

    public interface IIfcFace : IIfcEntity
    {
        List<IIfcFaceBound> Bounds { get; }
    }

    public interface IIfcFaceBound : IIfcEntity
    {
        IIfcLoop Bound { get; }
    }

    public interface IIfcLoop : IIfcEntity
    {
    }

    public interface IIfcPolyLoop : IIfcLoop
    {
        List<IIfcCartesianPoint> Polygon { get; }
    }
}
