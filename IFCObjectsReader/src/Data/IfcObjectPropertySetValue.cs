/*
 * Wraps one property-set value from an IFC model as a tagged value. Each constructor fills one of
 * the value properties and sets ValueType to say which of them is meaningful, while the others
 * keep their type defaults. Readers should therefore switch on ValueType before picking a
 * property.
 */
using Tekla.Technology.IfcLib;

namespace IFCObjectsReader.Data
{
    public class IfcObjectPropertySetValue
    {
        public IfcObjectPropertySetValue(bool booleanValue)
        {
            this.BooleanValue = booleanValue;

            this.ValueType = TypeEnum.Boolean;
        }

        /// <summary>
        /// Timestamps and plain integers share IntegerValue; only the isTimeStamp flag decides
        /// whether ValueType is TimeStamp or Integer.
        /// </summary>
        public IfcObjectPropertySetValue(int integerValue, bool isTimeStamp)
        {
            this.IntegerValue = integerValue;

            if (isTimeStamp)
            {
                this.ValueType = TypeEnum.TimeStamp;
            }
            else
            {
                this.ValueType = TypeEnum.Integer;
            }
        }

        /// <summary>
        /// Maps the library's logical value onto PropertyLogicalEnum; if it matches none of the
        /// three cases, LogicalValue keeps its default FALSE while ValueType still reads Logical.
        /// </summary>
        public IfcObjectPropertySetValue(IfcLogical logicalValue)
        {
            if (logicalValue.value == LogicalEnum.FALSE)
            {
                this.LogicalValue = PropertyLogicalEnum.FALSE;
            }
            else if (logicalValue.value == LogicalEnum.TRUE)
            {
                this.LogicalValue = PropertyLogicalEnum.TRUE;
            }
            else if (logicalValue.value == LogicalEnum.UNKNOWN)
            {
                this.LogicalValue = PropertyLogicalEnum.UNKNOWN;
            }

            this.ValueType = TypeEnum.Logical;
        }

        public IfcObjectPropertySetValue(double doubleValue)
        {
            this.RealValue = doubleValue;

            this.ValueType = TypeEnum.Double;
        }

        public IfcObjectPropertySetValue(string stringValue)
        {
            this.StringValue = stringValue;

            this.ValueType = TypeEnum.String;
        }

        public bool BooleanValue { get; set; }

        public int IntegerValue { get; set; }

        public PropertyLogicalEnum LogicalValue { get; set; }

        public double RealValue { get; set; }

        public string StringValue { get; set; }

        public TypeEnum ValueType { get; set; }

        // 3-state logical
        public enum PropertyLogicalEnum
        {
            /// <summary>
            /// Explicit numbers fix the stored integer for each state, independent of member order.
            /// </summary>
            FALSE = 0, TRUE = 1, UNKNOWN = 2
        }

        // The valuetype against which the finder is compared
        public enum TypeEnum
        {
            Boolean = 0, Integer = 1, Logical = 2, Double = 3, String = 4, TimeStamp = 5
        }
    }
}
