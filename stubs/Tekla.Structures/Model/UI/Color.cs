// Stand-in for the CAD host's UI Color: red, green and blue from 0 to 1.
namespace Tekla.Structures.Model.UI
{
    public class Color
    {
        public Color(double red, double green, double blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public double Red { get; set; }

        public double Green { get; set; }

        public double Blue { get; set; }
    }
}
