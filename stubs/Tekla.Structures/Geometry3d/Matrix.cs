// Stand-in for the CAD host's Tekla.Structures.Geometry3d.Matrix: a rotation with a translation.
namespace Tekla.Structures.Geometry3d
{
    public class Matrix
    {
        // Rows of the 3x3 linear part, then the translation: p' = R p + T.
        private readonly double[,] rotation;
        private readonly double[] translation;

        internal Matrix(double[,] rotation, double[] translation)
        {
            this.rotation = rotation;
            this.translation = translation;
        }

        public Point Transform(Point point)
        {
            double[] p = { point.X, point.Y, point.Z };
            var result = new double[3];
            for (int i = 0; i < 3; i++)
            {
                result[i] = rotation[i, 0] * p[0] + rotation[i, 1] * p[1] + rotation[i, 2] * p[2] + translation[i];
            }
            return new Point(result[0], result[1], result[2]);
        }

        internal Matrix Then(Matrix next)
        {
            var r = new double[3, 3];
            var t = new double[3];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    for (int k = 0; k < 3; k++) r[i, j] += next.rotation[i, k] * rotation[k, j];
                    t[i] += next.rotation[i, j] * translation[j];
                }
                t[i] += next.translation[i];
            }
            return new Matrix(r, t);
        }
    }
}
