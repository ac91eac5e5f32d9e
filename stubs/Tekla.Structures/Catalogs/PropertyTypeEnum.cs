// Stand-in for the CAD host's catalog PropertyTypeEnum: the value type of a user property.
namespace Tekla.Structures.Catalogs
{
    public enum PropertyTypeEnum
    {
        TYPE_INT,
        TYPE_DOUBLE,
        TYPE_STRING
    }
}
