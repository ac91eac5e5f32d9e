// Stand-in for the IFC model library (Tekla.Technology.IfcLib): points, directions, placements and
// transformation operators.
using System.Collections.Generic;

namespace Tekla.Technology.IfcLib
{
    public interface IIfcObjectPlacement : IIfcEntity
    {
    }

    public interface IIfcLocalPlacement : IIfcObjectPlacement
    {
        IIfcObjectPlacement PlacementRelTo { get; }

        IfcAxis2Placement RelativePlacement { get; }
    }

    public interface IIfcCartesianPoint : IIfcGeometricRepresentationItem
    {
        List<IfcLengthMeasure> Coordinates { get; }
    }

    public interface IIfcDirection : IIfcGeometricRepresentationItem
    {
        List<double> DirectionRatios { get; }
    }

    public interface IIfcVector : IIfcGeometricRepresentationItem
    {
        IIfcDirection Orientation { get; }
    }

    public interface IIfcAxis1Placement : IIfcGeometricRepresentationItem
    {
        IIfcCartesianPoint Location { get; }

        IIfcDirection Axis { get; }
    }

    public interface IIfcAxis2Placement2D : IIfcGeometricRepresentationItem
    {
        IIfcCartesianPoint Location { get; }

        IIfcDirection RefDirection { get; }
    }

    public interface IIfcAxis2Placement3D : IIfcGeometricRepresentationItem
    {
        IIfcCartesianPoint Location { get; }

        IIfcDirection Axis { get; }

        IIfcDirection RefDirection { get; }
    }

    public interface IIfcCartesianTransformationOperator : IIfcGeometricRepresentationItem
    {
        IIfcDirection Axis1 { get; }

        IIfcDirection Axis2 { get; }

        IIfcCartesianPoint LocalOrigin { get; }

        double? Scale { get; }
    }

    public interface IIfcCartesianTransformationOperator2D : IIfcCartesianTransformationOperator
    {
    }

    public interface IIfcCartesianTransformationOperator3D : IIfcCartesianTransformationOperator
    {
        IIfcDirection Axis3 { get; }
    }

    public interface IIfcCartesianTransformationOperator3DnonUniform : IIfcCartesianTransformationOperator3D
    {
        double? Scale2 { get; }

        double? Scale3 { get; }
    }
}
