// Stand-in for the IFC model library (Tekla.Technology.IfcLib): profile definitions and curves,
// by their IFC2X3 attribute positions.
using System.Collections.Generic;
using Tekla.Technology.IfcLib.Step;

namespace Tekla.Technology.IfcLib.Entities
{
    internal class ProfileDef : Entity, IIfcProfileDef
    {
        public IfcLabel ProfileName { get; private set; }

        protected override void Bind()
        {
            ProfileName = Label(1);
        }
    }

    internal class ArbitraryClosedProfileDef : ProfileDef, IIfcArbitraryClosedProfileDef
    {
        public IIfcCurve OuterCurve { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            OuterCurve = Ref<IIfcCurve>(2);
        }
    }

    internal class ArbitraryProfileDefWithVoids : ArbitraryClosedProfileDef, IIfcArbitraryProfileDefWithVoids
    {
        public List<IIfcCurve> InnerCurves { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            InnerCurves = Refs<IIfcCurve>(3);
        }
    }

    internal class DerivedProfileDef : ProfileDef, IIfcDerivedProfileDef
    {
        public IIfcProfileDef ParentProfile { get; private set; }

        public IIfcCartesianTransformationOperator2D Operator { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            ParentProfile = Ref<IIfcProfileDef>(2);
            Operator = Ref<IIfcCartesianTransformationOperator2D>(3);
        }
    }

    internal class ParameterizedProfileDef : ProfileDef, IIfcParameterizedProfileDef
    {
        public IIfcAxis2Placement2D Position { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            Position = Ref<IIfcAxis2Placement2D>(2);
        }
    }

    /// <summary>
    /// This stub reads no semi-axes, although the IFC ellipse profile carries SemiAxis1 and
    /// SemiAxis2 at positions 3 and 4.
    /// </summary>
    internal class EllipseProfileDef : ParameterizedProfileDef, IIfcEllipseProfileDef
    {
    }

    internal class RectangleProfileDef : ParameterizedProfileDef, IIfcRectangleProfileDef
    {
        public IfcPositiveLengthMeasure XDim { get; private set; }

        public IfcPositiveLengthMeasure YDim { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            XDim = PositiveLength(3);
            YDim = PositiveLength(4);
        }
    }

    internal class RectangleHollowProfileDef : RectangleProfileDef, IIfcRectangleHollowProfileDef
    {
        public IfcPositiveLengthMeasure WallThickness { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            WallThickness = PositiveLength(5);
        }
    }

    internal class CircleProfileDef : ParameterizedProfileDef, IIfcCircleProfileDef
    {
        public IfcPositiveLengthMeasure Radius { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            Radius = PositiveLength(3);
        }
    }

    internal class CircleHollowProfileDef : CircleProfileDef, IIfcCircleHollowProfileDef
    {
        public IfcPositiveLengthMeasure WallThickness { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            WallThickness = PositiveLength(4);
        }
    }

    internal class IShapeProfileDef : ParameterizedProfileDef, IIfcIShapeProfileDef
    {
        public IfcPositiveLengthMeasure OverallWidth { get; private set; }

        public IfcPositiveLengthMeasure OverallDepth { get; private set; }

        public IfcPositiveLengthMeasure WebThickness { get; private set; }

        public IfcPositiveLengthMeasure FlangeThickness { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            OverallWidth = PositiveLength(3);
            OverallDepth = PositiveLength(4);
            WebThickness = PositiveLength(5);
            FlangeThickness = PositiveLength(6);
        }
    }

    internal class LShapeProfileDef : ParameterizedProfileDef, IIfcLShapeProfileDef
    {
        public IfcPositiveLengthMeasure Depth { get; private set; }

        public IfcPositiveLengthMeasure Width { get; private set; }

        public IfcPositiveLengthMeasure Thickness { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            Depth = PositiveLength(3);
            Width = PositiveLength(4);
            Thickness = PositiveLength(5);
        }
    }

    /// <summary>T, U and Z shapes: depth, flange width, web and flange thickness in this order.</summary>
    internal class FlangedProfileDef : ParameterizedProfileDef
    {
        public IfcPositiveLengthMeasure Depth { get; private set; }

        public IfcPositiveLengthMeasure FlangeWidth { get; private set; }

        public IfcPositiveLengthMeasure WebThickness { get; private set; }

        public IfcPositiveLengthMeasure FlangeThickness { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            Depth = PositiveLength(3);
            FlangeWidth = PositiveLength(4);
            WebThickness = PositiveLength(5);
            FlangeThickness = PositiveLength(6);
        }
    }

    internal class TShapeProfileDef : FlangedProfileDef, IIfcTShapeProfileDef
    {
    }

    internal class UShapeProfileDef : FlangedProfileDef, IIfcUShapeProfileDef
    {
    }

    internal class ZShapeProfileDef : FlangedProfileDef, IIfcZShapeProfileDef
    {
    }

    internal class CShapeProfileDef : ParameterizedProfileDef, IIfcCShapeProfileDef
    {
        public IfcPositiveLengthMeasure Depth { get; private set; }

        public IfcPositiveLengthMeasure Width { get; private set; }

        public IfcPositiveLengthMeasure WallThickness { get; private set; }

        public IfcPositiveLengthMeasure Girth { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            Depth = PositiveLength(3);
            Width = PositiveLength(4);
            WallThickness = PositiveLength(5);
            Girth = PositiveLength(6);
        }
    }

    internal class Polyline : GeometricItem, IIfcPolyline
    {
        public List<IIfcCartesianPoint> Points { get; private set; }

        protected override void Bind()
        {
            Points = Refs<IIfcCartesianPoint>(0);
        }
    }

    internal class CompositeCurve : GeometricItem, IIfcCompositeCurve
    {
        public List<IIfcCompositeCurveSegment> Segments { get; private set; }

        protected override void Bind()
        {
            Segments = Refs<IIfcCompositeCurveSegment>(0);
        }
    }

    internal class CompositeCurveSegment : Entity, IIfcCompositeCurveSegment
    {
        public IIfcCurve ParentCurve { get; private set; }

        /// <summary>
        /// This stub does not read Transition and SameSense, at positions 0 and 1 in IFC, so a
        /// reversed segment is not marked.
        /// </summary>
        protected override void Bind()
        {
            ParentCurve = Ref<IIfcCurve>(2);
        }
    }

    internal class Line : GeometricItem, IIfcLine
    {
        public IIfcCartesianPoint Pnt { get; private set; }

        public IIfcVector Dir { get; private set; }

        protected override void Bind()
        {
            Pnt = Ref<IIfcCartesianPoint>(0);
            Dir = Ref<IIfcVector>(1);
        }
    }

    internal class TrimmedCurve : GeometricItem, IIfcTrimmedCurve
    {
        public IIfcCurve BasisCurve { get; private set; }

        public List<IfcTrimmingSelect> Trim1 { get; private set; }

        public List<IfcTrimmingSelect> Trim2 { get; private set; }

        public bool? SenseAgreement { get; private set; }

        public IfcTrimmingPreference MasterRepresentation { get; private set; }

        protected override void Bind()
        {
            BasisCurve = Ref<IIfcCurve>(0);
            Trim1 = Trims(1);
            Trim2 = Trims(2);
            SenseAgreement = Bool(3);
            MasterRepresentation = Enum<IfcTrimmingPreference>(4) ?? IfcTrimmingPreference.UNSPECIFIED;
        }

        private List<IfcTrimmingSelect> Trims(int i)
        {
            // a trim is a point (#n) or a typed parameter such as IFCPARAMETERVALUE(0.5)
            var trims = new List<IfcTrimmingSelect>();
            foreach (object trim in (List<object>)Raw(i))
            {
                if (trim is StepTyped parameter)
                {
                    trims.Add(new IfcTrimmingSelect(new IfcParameterValue((double)parameter.Value)));
                }
                else if (Resolve<IIfcCartesianPoint>(trim) is IIfcCartesianPoint point)
                {
                    trims.Add(new IfcTrimmingSelect(point));
                }
            }

            return trims;
        }
    }

    internal class Conic : GeometricItem, IIfcConic
    {
        public IfcAxis2Placement Position { get; private set; }

        protected override void Bind()
        {
            Position = new IfcAxis2Placement(Ref<IIfcEntity>(0));
        }
    }

    internal class Circle : Conic, IIfcCircle
    {
        public IfcPositiveLengthMeasure Radius { get; private set; }

        protected override void Bind()
        {
            base.Bind();
            Radius = PositiveLength(1);
        }
    }

    internal class Ellipse : Conic, IIfcEllipse
    {
        public IfcPositiveLengthMeasure SemiAxis2 { get; private set; }

        /// <summary>
        /// Only the second semi-axis is read. IFC keeps SemiAxis1 at position 1, and this stub
        /// leaves it unread.
        /// </summary>
        protected override void Bind()
        {
            base.Bind();
            SemiAxis2 = PositiveLength(2);
        }
    }
}
