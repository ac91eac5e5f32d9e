// Stand-in for the CAD host's common geometry Vector3: a 3-D vector whose components are also read by index.
using System;

namespace Tekla.Common.Geometry
{
    public class Vector3
    {
        public double X;
        public double Y;
        public double Z;

        public Vector3(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return X;
                    case 1: return Y;
                    case 2: return Z;
                    default: throw new ArgumentOutOfRangeException(nameof(index));
                }
            }
        }
    }
}
