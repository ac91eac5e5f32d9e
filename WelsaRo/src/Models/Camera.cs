namespace WelsaRo.Models
{
    public class Camera
    {
        public Vector3 Direction { get; set; }

        public Vector3 Location { get; set; }

        public Vector3 Up { get; set; }

        public double ViewAngle { get; set; }

        public double ViewScale { get; set; }

        public ProjectionType ProjectionType { get; set; }
    }
}
