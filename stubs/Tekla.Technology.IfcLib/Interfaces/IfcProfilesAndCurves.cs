// Stand-in for the IFC model library (Tekla.Technology.IfcLib): profile definitions and curves.
using System.Collections.Generic;

namespace Tekla.Technology.IfcLib
{
    public interface IIfcProfileDef : IIfcEntity
    {
        IfcLabel ProfileName { get; }
    }

    public interface IIfcArbitraryClosedProfileDef : IIfcProfileDef
    {
        IIfcCurve OuterCurve { get; }
    }

    public interface IIfcArbitraryProfileDefWithVoids : IIfcArbitraryClosedProfileDef
    {
        List<IIfcCurve> InnerCurves { get; }
    }

    public interface IIfcDerivedProfileDef : IIfcProfileDef
    {
        IIfcProfileDef ParentProfile { get; }

        IIfcCartesianTransformationOperator2D Operator { get; }
    }

    public interface IIfcParameterizedProfileDef : IIfcProfileDef
    {
        IIfcAxis2Placement2D Position { get; }
    }

    public interface IIfcRectangleProfileDef : IIfcParameterizedProfileDef
    {
        IfcPositiveLengthMeasure XDim { get; }

        IfcPositiveLengthMeasure YDim { get; }
    }

    public interface IIfcRectangleHollowProfileDef : IIfcRectangleProfileDef
    {
        IfcPositiveLengthMeasure WallThickness { get; }
    }

    public interface IIfcCircleProfileDef : IIfcParameterizedProfileDef
    {
        IfcPositiveLengthMeasure Radius { get; }
    }

    public interface IIfcCircleHollowProfileDef : IIfcCircleProfileDef
    {
        IfcPositiveLengthMeasure WallThickness { get; }
    }

    /// <summary>
    /// IFC gives an ellipse profile SemiAxis1 and SemiAxis2; this stub exposes neither.
    /// </summary>
    public interface IIfcEllipseProfileDef : IIfcParameterizedProfileDef
    {
    }

    public interface IIfcIShapeProfileDef : IIfcParameterizedProfileDef
    {
        IfcPositiveLengthMeasure OverallWidth { get; }

        IfcPositiveLengthMeasure OverallDepth { get; }

        IfcPositiveLengthMeasure WebThickness { get; }

        IfcPositiveLengthMeasure FlangeThickness { get; }
    }

    public interface IIfcLShapeProfileDef : IIfcParameterizedProfileDef
    {
        IfcPositiveLengthMeasure Depth { get; }

        IfcPositiveLengthMeasure Width { get; }

        IfcPositiveLengthMeasure Thickness { get; }
    }

    public interface IIfcTShapeProfileDef : IIfcParameterizedProfileDef
    {
        IfcPositiveLengthMeasure Depth { get; }

        IfcPositiveLengthMeasure FlangeWidth { get; }

        IfcPositiveLengthMeasure WebThickness { get; }

        IfcPositiveLengthMeasure FlangeThickness { get; }
    }

    public interface IIfcUShapeProfileDef : IIfcParameterizedProfileDef
    {
        IfcPositiveLengthMeasure Depth { get; }

        IfcPositiveLengthMeasure FlangeWidth { get; }

        IfcPositiveLengthMeasure WebThickness { get; }

        IfcPositiveLengthMeasure FlangeThickness { get; }
    }

    public interface IIfcZShapeProfileDef : IIfcParameterizedProfileDef
    {
        IfcPositiveLengthMeasure Depth { get; }

        IfcPositiveLengthMeasure FlangeWidth { get; }

        IfcPositiveLengthMeasure WebThickness { get; }

        IfcPositiveLengthMeasure FlangeThickness { get; }
    }

    public interface IIfcCShapeProfileDef : IIfcParameterizedProfileDef
    {
        IfcPositiveLengthMeasure Depth { get; }

        IfcPositiveLengthMeasure Width { get; }

        IfcPositiveLengthMeasure WallThickness { get; }

        IfcPositiveLengthMeasure Girth { get; }
    }

    public interface IIfcCurve : IIfcGeometricRepresentationItem
    {
    }

    public interface IIfcPolyline : IIfcCurve
    {
        List<IIfcCartesianPoint> Points { get; }
    }

    public interface IIfcCompositeCurve : IIfcCurve
    {
        List<IIfcCompositeCurveSegment> Segments { get; }
    }

    public interface IIfcCompositeCurveSegment : IIfcEntity
    {
        IIfcCurve ParentCurve { get; }
    }

    public interface IIfcLine : IIfcCurve
    {
        IIfcCartesianPoint Pnt { get; }

        IIfcVector Dir { get; }
    }

    public interface IIfcTrimmedCurve : IIfcCurve
    {
        IIfcCurve BasisCurve { get; }

        List<IfcTrimmingSelect> Trim1 { get; }

        List<IfcTrimmingSelect> Trim2 { get; }

        bool? SenseAgreement { get; }

        IfcTrimmingPreference MasterRepresentation { get; }
    }

    public interface IIfcConic : IIfcCurve
    {
        IfcAxis2Placement Position { get; }
    }

    public interface IIfcCircle : IIfcConic
    {
        IfcPositiveLengthMeasure Radius { get; }
    }

    /// <summary>
    /// IFC gives an ellipse both SemiAxis1 and SemiAxis2; this stub exposes only SemiAxis2.
    /// </summary>
    public interface IIfcEllipse : IIfcConic
    {
        IfcPositiveLengthMeasure SemiAxis2 { get; }
    }
}
