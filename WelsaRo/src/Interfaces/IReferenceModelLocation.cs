namespace WelsaRo.Interfaces
{
    /// <summary>
    /// The insertion point of a reference model.
    /// </summary>
    public interface IReferenceModelLocation
    {
        double X { get; }

        double Y { get; }

        double Z { get; }
    }
}
