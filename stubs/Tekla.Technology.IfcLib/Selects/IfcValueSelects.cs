// Stand-in for the IFC model library (Tekla.Technology.IfcLib): the SELECT types whose cases are
// typed values such as IFCLABEL('x') or IFCLENGTHMEASURE(2.5). `type` tells the case and its
// member holds the value; kinds this reader does not know give no value at all (null).
using System;
using Tekla.Technology.IfcLib.Step;

namespace Tekla.Technology.IfcLib
{
    public static class IfcValueType
    {
        public enum SelectType
        {
            IfcDerivedMeasureValue,
            IfcMeasureValue,
            IfcSimpleValue,
        }
    }

    public class IfcValue
    {
        private IfcValue(IfcValueType.SelectType type)
        {
            this.type = type;
        }

        public IfcValueType.SelectType type { get; }

        public IfcDerivedMeasureValue sIfcDerivedMeasureValue { get; private set; }

        public IfcMeasureValue sIfcMeasureValue { get; private set; }

        public IfcSimpleValue sIfcSimpleValue { get; private set; }

        internal static IfcValue From(object raw)
        {
            var typed = raw as StepTyped;
            if (typed == null)
            {
                return null;
            }

            object v = typed.Value;
            switch (typed.Type)
            {
                case "IFCTIMESTAMP":
                    return new IfcValue(IfcValueType.SelectType.IfcDerivedMeasureValue) { sIfcDerivedMeasureValue = new IfcDerivedMeasureValue { sIfcTimeStamp = new IfcTimeStamp(Convert.ToInt32(v)) } };
                case "IFCAREAMEASURE":
                    return Measure(new IfcMeasureValue { type = IfcMeasureValueType.SelectType.IfcAreaMeasure, sIfcAreaMeasure = new IfcAreaMeasure((double)v) });
                case "IFCCOUNTMEASURE":
                    return Measure(new IfcMeasureValue { type = IfcMeasureValueType.SelectType.IfcCountMeasure, sIfcCountMeasure = new IfcCountMeasure((double)v) });
                case "IFCLENGTHMEASURE":
                    return Measure(new IfcMeasureValue { type = IfcMeasureValueType.SelectType.IfcLengthMeasure, sIfcLengthMeasure = new IfcLengthMeasure((double)v) });
                case "IFCPOSITIVELENGTHMEASURE":
                    return Measure(new IfcMeasureValue { type = IfcMeasureValueType.SelectType.IfcPositiveLengthMeasure, sIfcPositiveLengthMeasure = new IfcPositiveLengthMeasure((double)v) });
                case "IFCMASSMEASURE":
                    return Measure(new IfcMeasureValue { type = IfcMeasureValueType.SelectType.IfcMassMeasure, sIfcMassMeasure = new IfcMassMeasure((double)v) });
                case "IFCVOLUMEMEASURE":
                    return Measure(new IfcMeasureValue { type = IfcMeasureValueType.SelectType.IfcVolumeMeasure, sIfcVolumeMeasure = new IfcVolumeMeasure((double)v) });
                case "IFCRATIOMEASURE":
                    return Measure(new IfcMeasureValue { type = IfcMeasureValueType.SelectType.IfcRatioMeasure, sIfcRatioMeasure = new IfcRatioMeasure((double)v) });
                case "IFCBOOLEAN":
                    return Simple(new IfcSimpleValue { type = IfcSimpleValueType.SelectType.IfcBoolean, sIfcBoolean = new IfcBoolean(((StepEnum)v).Name == "T") });
                case "IFCIDENTIFIER":
                    return Simple(new IfcSimpleValue { type = IfcSimpleValueType.SelectType.IfcIdentifier, sIfcIdentifier = new IfcIdentifier((string)v) });
                case "IFCINTEGER":
                    return Simple(new IfcSimpleValue { type = IfcSimpleValueType.SelectType.IfcInteger, sIfcInteger = new IfcInteger(Convert.ToInt32(v)) });
                case "IFCLABEL":
                    return Simple(new IfcSimpleValue { type = IfcSimpleValueType.SelectType.IfcLabel, sIfcLabel = new IfcLabel((string)v) });
                case "IFCLOGICAL":
                    string logical = ((StepEnum)v).Name;
                    return Simple(new IfcSimpleValue { type = IfcSimpleValueType.SelectType.IfcLogical, sIfcLogical = new IfcLogical(logical == "T" ? LogicalEnum.TRUE : logical == "F" ? LogicalEnum.FALSE : LogicalEnum.UNKNOWN) });
                case "IFCREAL":
                    return Simple(new IfcSimpleValue { type = IfcSimpleValueType.SelectType.IfcReal, sIfcReal = new IfcReal((double)v) });
                case "IFCTEXT":
                    return Simple(new IfcSimpleValue { type = IfcSimpleValueType.SelectType.IfcText, sIfcText = new IfcText((string)v) });
                default:
                    return null;
            }
        }

        private static IfcValue Measure(IfcMeasureValue measure)
        {
            return new IfcValue(IfcValueType.SelectType.IfcMeasureValue) { sIfcMeasureValue = measure };
        }

        private static IfcValue Simple(IfcSimpleValue simple)
        {
            return new IfcValue(IfcValueType.SelectType.IfcSimpleValue) { sIfcSimpleValue = simple };
        }
    }

    public static class IfcDerivedMeasureValueType
    {
        public enum SelectType
        {
            IfcTimeStamp,
        }
    }

    public class IfcDerivedMeasureValue
    {
        public IfcDerivedMeasureValueType.SelectType type { get; internal set; }

        public IfcTimeStamp sIfcTimeStamp { get; internal set; }
    }

    public static class IfcMeasureValueType
    {
        public enum SelectType
        {
            IfcAreaMeasure,
            IfcCountMeasure,
            IfcLengthMeasure,
            IfcPositiveLengthMeasure,
            IfcMassMeasure,
            IfcVolumeMeasure,
            IfcRatioMeasure,
        }
    }

    public class IfcMeasureValue
    {
        public IfcMeasureValueType.SelectType type { get; internal set; }

        public IfcAreaMeasure sIfcAreaMeasure { get; internal set; }

        public IfcCountMeasure sIfcCountMeasure { get; internal set; }

        public IfcLengthMeasure sIfcLengthMeasure { get; internal set; }

        public IfcPositiveLengthMeasure sIfcPositiveLengthMeasure { get; internal set; }

        public IfcMassMeasure sIfcMassMeasure { get; internal set; }

        public IfcVolumeMeasure sIfcVolumeMeasure { get; internal set; }

        public IfcRatioMeasure sIfcRatioMeasure { get; internal set; }
    }

    public static class IfcSimpleValueType
    {
        public enum SelectType
        {
            IfcBoolean,
            IfcIdentifier,
            IfcInteger,
            IfcLabel,
            IfcLogical,
            IfcReal,
            IfcText,
        }
    }

    public class IfcSimpleValue
    {
        public IfcSimpleValueType.SelectType type { get; internal set; }

        public IfcBoolean sIfcBoolean { get; internal set; }

        public IfcIdentifier sIfcIdentifier { get; internal set; }

        public IfcInteger sIfcInteger { get; internal set; }

        public IfcLabel sIfcLabel { get; internal set; }

        public IfcLogical sIfcLogical { get; internal set; }

        public IfcReal sIfcReal { get; internal set; }

        public IfcText sIfcText { get; internal set; }
    }
}
