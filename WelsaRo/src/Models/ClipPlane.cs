namespace WelsaRo.Models
{
    public class ClipPlane
    {
        public Vector3 Direction { get; set; }

        public Vector3 Location { get; set; }

        public string Identifier { get; set; }
    }
}
