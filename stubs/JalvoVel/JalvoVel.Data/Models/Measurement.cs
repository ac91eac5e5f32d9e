// Stands in for the cloud service's data model: a measurement between two picks.
namespace JalvoVel.Data.Models
{
    public class Measurement : Markup
    {
        public MeasurementPick Start { get; set; }

        public MeasurementPick End { get; set; }

        public string QuantityType { get; set; }

        public string QuantityUnitFormat { get; set; }

        public string UnitType { get; set; }
    }
}
