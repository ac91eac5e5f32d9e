namespace WelsaRo.Models
{
    /// <summary>
    /// Whether an attribute is read as a user-defined attribute or as a report property.
    /// </summary>
    public enum AttributeOptionType
    {
        UDA,
        Report
    }
}
