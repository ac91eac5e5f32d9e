// Stands in for the cloud service client: where a file version sits in the project, kept per version.
namespace JalvoVel.Client.Models
{
    public class Alignment
    {
        public double AxisX { get; set; }

        public double AxisY { get; set; }

        public double AxisZ { get; set; }

        public double DirectionX { get; set; }

        public double DirectionY { get; set; }

        public double DirectionZ { get; set; }

        public double LocationX { get; set; }

        public double LocationY { get; set; }

        public double LocationZ { get; set; }

        public double Scale { get; set; }
    }
}
