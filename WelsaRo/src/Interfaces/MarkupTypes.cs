namespace WelsaRo.Interfaces
{
    public enum MarkupTypes
    {
        Cloud,
        Line,
        Measure,
        Pencil,
        Text
    }
}
