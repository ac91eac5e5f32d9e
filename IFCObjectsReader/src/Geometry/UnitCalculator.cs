using System;
using Tekla.Technology.IfcLib;

namespace IFCObjectsReader.Geometry
{
    /// <summary>
    /// Units conversion uility class
    /// </summary>
    public class UnitCalculator
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="ifcProject"> IIfcProject Ifc object</param>
        public UnitCalculator(IIfcProject ifcProject)
        {
            // These defaults stay in place when the project is null or declares no length or plane
            // angle unit.
            UnitLengthFactor = 1;
            AngleUnit = IfcSIUnitName.IFC_RADIAN;
            CalculateUnits(ifcProject);
        }

        /// <summary>
        /// Get the calculated unit length factor from the IIfcProject
        /// </summary>
        public double UnitLengthFactor { get; private set; }

        /// <summary>
        /// Get the calculated angle unit from the IIfcProject
        /// </summary>
        public IfcSIUnitName AngleUnit { get; private set; }

        #region Methods

        /// <summary>
        /// Calculates the length/angle units from the IIfcProject file
        /// </summary>
        /// <param name="ifcProject">IIfcProject Ifc object</param>
        private void CalculateUnits(IIfcProject ifcProject)
        {    
            if(ifcProject == null)
            {
                return;
            }

            // If the project declares several units of the same type, the last one in the list
            // wins.
            foreach (IfcUnit unit in ifcProject.UnitsInContext.Units)
            {
                // Only named units are examined; units of any other select type are skipped.
                if ((unit.type == IfcUnit.Select.IfcNamedUnit) && (unit.sIfcNamedUnit.UnitType == IfcUnitEnum.LENGTHUNIT))
                {
                    UnitLengthFactor = GetLengthFactor(unit.sIfcNamedUnit);
                }
                if ((unit.type == IfcUnit.Select.IfcNamedUnit) && (unit.sIfcNamedUnit.UnitType == IfcUnitEnum.PLANEANGLEUNIT))
                {
                    AngleUnit = GetAngleUnit(unit.sIfcNamedUnit);
                }
            }
        }

        /// <summary>
        /// Gets the angle unit type 
        /// </summary>
        /// <param name="unit">the IIfcNamedUnit object</param>
        /// <returns> the angle unit IfcSIUnitName </returns>
        private IfcSIUnitName GetAngleUnit(IIfcNamedUnit unit)
        {
            if (unit == null)
            {
                return IfcSIUnitName.IFC_RADIAN;
            }

            if (unit is IIfcSIUnit)
            {
                IIfcSIUnit ifcUnit = (IIfcSIUnit)unit;
                // An SI unit without a name falls back to radian.
                if (!ifcUnit.Name.HasValue)
                {
                    return IfcSIUnitName.IFC_RADIAN;
                }
                return ifcUnit.Name.Value;
            }
            else if (unit is IIfcConversionBasedUnit)
            {
                IIfcConversionBasedUnit ifcUnit = (IIfcConversionBasedUnit)unit;
                if (ifcUnit.Name != null)
                {
                    string unitName = ifcUnit.Name.value;
                    // The match ignores case. Any conversion unit whose name contains "degree"
                    // returns IFC_DEGREE_CELSIUS; every other name returns radian.
                    if (unitName.ToLower().Contains("degree"))
                    {
                        return IfcSIUnitName.IFC_DEGREE_CELSIUS;
                    }
                    else
                    {
                        return IfcSIUnitName.IFC_RADIAN;
                    }
                }
            }
            return IfcSIUnitName.IFC_RADIAN;
        }

        /// <summary>
        /// Gets a length unit factor from the givven namedUnit parameter
        /// from {IfcUnitEnum.LENGTHUNIT}
        /// </summary>
        /// <param name="unit">named unit parameter</param>
        /// <returns> a length unit factor value</returns>
        private double GetLengthFactor(IIfcNamedUnit unit)
        {
            if (unit == null)
            {
                return 1.0;
            }

            string unitName = string.Empty;
            double unitLengthFactor = 1.0;

            if (unit is IIfcConversionBasedUnit)
            {
                IIfcConversionBasedUnit conversionBasedUnit = (IIfcConversionBasedUnit)unit;
                GetConversionBasedUnitLengthFactor(conversionBasedUnit, out unitLengthFactor, out unitName);
            }
            else if (unit is IIfcSIUnit)
            {
                IIfcSIUnit subUnit = (IIfcSIUnit)unit;
                GetSIUnitLengthFactor(subUnit, out unitLengthFactor, out unitName);
            }

            // Only the names FOOT, METRE or INCH keep their computed factor. Any other name,
            // including every SI unit other than metre, gives 1.0.
            string unitNameUpper = unitName.ToUpper();
            if (unitNameUpper == "FOOT" || unitNameUpper == "METRE" || unitNameUpper == "INCH")
            {
                return unitLengthFactor;
            }

            return 1.0;
        }

        /// <summary>
        /// Gets the unit length factor from a conversion based ifc unit
        /// </summary>
        /// <param name="conversionBasedUnit">the IIfcConversionBased unit </param>
        /// <param name="unitLengthFactor">out parameter for the unit length factor </param>
        /// <param name="unitName">out parameter for the unit name </param>
        private void GetConversionBasedUnitLengthFactor(IIfcConversionBasedUnit conversionBasedUnit, out double unitLengthFactor, out string unitName)
        {
            unitLengthFactor = 1.0;
            unitName = conversionBasedUnit.Name.value;

            // The factor is taken from a ratio measure, a length measure or a positive length
            // measure, in that order. If no measure value is present, an IfcReal simple value is
            // used instead.
            if (conversionBasedUnit.ConversionFactor.ValueComponent.sIfcMeasureValue != null)
            {
                if (conversionBasedUnit.ConversionFactor.ValueComponent.sIfcMeasureValue.sIfcRatioMeasure != null)
                {
                    unitLengthFactor = conversionBasedUnit.ConversionFactor.ValueComponent.sIfcMeasureValue.sIfcRatioMeasure.value;
                }
                else if (conversionBasedUnit.ConversionFactor.ValueComponent.sIfcMeasureValue.sIfcLengthMeasure != null)
                {
                    unitLengthFactor = conversionBasedUnit.ConversionFactor.ValueComponent.sIfcMeasureValue.sIfcLengthMeasure.value;
                }
                else if (conversionBasedUnit.ConversionFactor.ValueComponent.sIfcMeasureValue.sIfcPositiveLengthMeasure != null)
                {
                    unitLengthFactor = conversionBasedUnit.ConversionFactor.ValueComponent.sIfcMeasureValue.sIfcPositiveLengthMeasure.value;
                }
            }
            else if (conversionBasedUnit.ConversionFactor.ValueComponent.sIfcSimpleValue != null)
            {
                unitLengthFactor = conversionBasedUnit.ConversionFactor.ValueComponent.sIfcSimpleValue.sIfcReal.value;
            }

            IIfcNamedUnit namedUnit = conversionBasedUnit.ConversionFactor.UnitComponent.sIfcNamedUnit;
            // When the conversion is given against metres, it is scaled by the metre sub-unit
            // factor. Example: a foot of 0.3048 against unprefixed metre gives 0.3048 * 1000 =
            // 304.8.
            if (namedUnit is IIfcSIUnit)
            {
                IIfcSIUnit sunit = (IIfcSIUnit)namedUnit;
                if (sunit.Name.HasValue)
                {
                    if (sunit.Name.Value == IfcSIUnitName.IFC_METRE)
                    { 
                        unitLengthFactor *= GetMetricSubUnitLengthFactor(sunit);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the unit length factor from a si ifc unit
        /// </summary>
        /// <param name="subUnit">the IIfcSIUnit </param>
        /// <param name="unitLengthFactor">out parameter for the unit length factor </param>
        /// <param name="unitName">out parameter for the unit name </param>
        private void GetSIUnitLengthFactor(IIfcSIUnit subUnit, out double unitLengthFactor, out string unitName)
        {
            unitLengthFactor = 1;
            unitName = string.Empty;
            if (!subUnit.Name.HasValue)
            {
                return;
            }

            // A metre gets the name "METRE" so that the caller keeps its factor. Any other SI name
            // becomes a lowercase prefix-plus-name string with spaces, which never matches, so the
            // caller returns 1.0.
            if (subUnit.Name.Value == IfcSIUnitName.IFC_METRE)
            {
                unitName = "METRE";
                unitLengthFactor *= GetMetricSubUnitLengthFactor(subUnit);
            }
            else
            {
                if (subUnit.Prefix.HasValue)
                {
                    unitName += subUnit.Prefix.Value.ToString().Replace("IFC_", " ").ToLower() + 
                        subUnit.Name.Value.ToString().Replace("IFC_", " ").ToLower();
                }
            }
        }

        /// <summary>
        /// Gets the meter/subunit length factor from the IIfcSIUnit, according to the IfcSIPrefix object 
        /// parameters
        /// </summary>
        /// <param name="subUnit">the IIfcSIUnit object</param>
        /// <returns> the length factor</returns>
        private double GetMetricSubUnitLengthFactor(IIfcSIUnit subUnit)
        {
            if (subUnit == null)
            {
                return 1;
            }
            if (!subUnit.Name.HasValue)
            {
                return 1;
            }
            if (subUnit.Name.Value != IfcSIUnitName.IFC_METRE)
            {
                return 1;
            }

            // These are factors per unit: metre 1000, decimetre 100, centimetre 10. Every other
            // prefix, including milli, gives 1.
            if (!subUnit.Prefix.HasValue)
            {
                return 1000;
            }

            if (subUnit.Prefix.Value == IfcSIPrefix.IFC_DECI)
            {
                return 100;
            }

            if (subUnit.Prefix.Value == IfcSIPrefix.IFC_CENTI)
            {
                return 10;
            }

            return 1;
        }

        #endregion
    }
}
