namespace WelsaRo.Models
{
    public enum SegmentEndType
    {
        None,
        Arrow
    }
}
