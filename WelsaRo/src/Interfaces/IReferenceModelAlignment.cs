namespace WelsaRo.Interfaces
{
    /// <summary>
    /// Axes, origin and scale that place a reference model.
    /// </summary>
    public interface IReferenceModelAlignment
    {
        Models.Vector3 AxisX { get; }

        Models.Vector3 AxisY { get; }

        Models.Vector3 AxisZ { get; }

        Models.Vector3 Origin { get; }

        double Scale { get; }
    }
}
