// Stand-in for the IFC model library (Tekla.Technology.IfcLib): the defined value types of IFC,
// each one wrapping its value in `value`.
using System.Collections.Generic;

namespace Tekla.Technology.IfcLib
{
    public class IfcGloballyUniqueId
    {
        public IfcGloballyUniqueId(string value)
        {
            this.value = value;
        }

        public string value { get; set; }

        public static explicit operator IfcGloballyUniqueId(string value)
        {
            return new IfcGloballyUniqueId(value);
        }
    }

    public class IfcLabel
    {
        public IfcLabel(string value)
        {
            this.value = value;
        }

        public string value { get; set; }
    }

    public class IfcIdentifier
    {
        public IfcIdentifier(string value)
        {
            this.value = value;
        }

        public string value { get; set; }
    }

    public class IfcText
    {
        public IfcText(string value)
        {
            this.value = value;
        }

        public string value { get; set; }
    }

    public class IfcBoolean
    {
        public IfcBoolean(bool value)
        {
            this.value = value;
        }

        public bool value { get; set; }
    }

    public class IfcInteger
    {
        public IfcInteger(int value)
        {
            this.value = value;
        }

        public int value { get; set; }
    }

    public class IfcReal
    {
        public IfcReal(double value)
        {
            this.value = value;
        }

        public double value { get; set; }
    }

    public class IfcLogical
    {
        public IfcLogical(LogicalEnum value)
        {
            this.value = value;
        }

        public LogicalEnum value { get; set; }
    }

    public class IfcTimeStamp
    {
        public IfcTimeStamp(int value)
        {
            this.value = value;
        }

        public int value { get; set; }
    }

    public class IfcLengthMeasure
    {
        public IfcLengthMeasure(double value)
        {
            this.value = value;
        }

        public double value { get; set; }
    }

    public class IfcPositiveLengthMeasure
    {
        public IfcPositiveLengthMeasure(double value)
        {
            this.value = value;
        }

        public double value { get; set; }

        public static explicit operator IfcPositiveLengthMeasure(double value)
        {
            return new IfcPositiveLengthMeasure(value);
        }
    }

    public class IfcParameterValue
    {
        public IfcParameterValue(double value)
        {
            this.value = value;
        }

        public double value { get; set; }
    }

    public class IfcPlaneAngleMeasure
    {
        public IfcPlaneAngleMeasure(double value)
        {
            this.value = value;
        }

        public double value { get; set; }
    }

    public class IfcRatioMeasure
    {
        public IfcRatioMeasure(double value)
        {
            this.value = value;
        }

        public double value { get; set; }
    }

    public class IfcAreaMeasure
    {
        public IfcAreaMeasure(double value)
        {
            this.value = value;
        }

        public double value { get; set; }
    }

    public class IfcCountMeasure
    {
        public IfcCountMeasure(double value)
        {
            this.value = value;
        }

        public double value { get; set; }
    }

    public class IfcMassMeasure
    {
        public IfcMassMeasure(double value)
        {
            this.value = value;
        }

        public double value { get; set; }
    }

    public class IfcVolumeMeasure
    {
        public IfcVolumeMeasure(double value)
        {
            this.value = value;
        }

        public double value { get; set; }
    }

    public class IfcTimeMeasure
    {
        public IfcTimeMeasure(double value)
        {
            this.value = value;
        }

        public double value { get; set; }
    }

    public class IfcCompoundPlaneAngleMeasure
    {
        public IfcCompoundPlaneAngleMeasure(List<int> value)
        {
            this.value = value;
        }

        public List<int> value { get; set; }
    }
}
