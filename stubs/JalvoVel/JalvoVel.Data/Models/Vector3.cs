// Stands in for the cloud service's data model: a point or direction.
namespace JalvoVel.Data.Models
{
    public class Vector3
    {
        public Vector3()
        {
        }

        public Vector3(double x, double y, double z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }
    }
}
