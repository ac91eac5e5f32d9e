// Stand-in for the CAD host's common geometry Vector2: a 2-D vector whose components are also read by index.
using System;

namespace Tekla.Common.Geometry
{
    public class Vector2
    {
        public double X;
        public double Y;

        public Vector2(double x, double y) { X = x; Y = y; }

        public double this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return X;
                    case 1: return Y;
                    default: throw new ArgumentOutOfRangeException(nameof(index));
                }
            }
        }
    }
}
