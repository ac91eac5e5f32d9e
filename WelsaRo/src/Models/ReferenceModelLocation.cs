using WelsaRo.Interfaces;

namespace WelsaRo.Models
{
    public class ReferenceModelLocation : IReferenceModelLocation
    {
        public ReferenceModelLocation(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; private set; }

        public double Y { get; private set; }

        public double Z { get; private set; }
    }
}
