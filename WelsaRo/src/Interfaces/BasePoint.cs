namespace WelsaRo.Interfaces
{
    /// <summary>
    /// A base point of the model, known by its name. Two base points with the same name are equal;
    /// Empty is the one without a name.
    /// </summary>
    public class BasePoint
    {
        public static readonly BasePoint Empty = new BasePoint();

        public string Name { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as BasePoint;
            return other != null && other.Name == this.Name;
        }

        public override int GetHashCode()
        {
            return this.Name != null ? this.Name.GetHashCode() : 0;
        }

        public static bool operator ==(BasePoint left, BasePoint right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(BasePoint left, BasePoint right)
        {
            return !(left == right);
        }
    }
}
