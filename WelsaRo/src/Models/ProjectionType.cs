namespace WelsaRo.Models
{
    /// <summary>
    /// Orthogonal and Orthographic are one projection under two names.
    /// </summary>
    public enum ProjectionType
    {
        Orthogonal,
        Orthographic = Orthogonal,
        Perspective
    }
}
