// Stand-in for the CAD host's model Assembly: the assembly a part belongs to, with its own user properties.
namespace Tekla.Structures.Model
{
    public class Assembly : ModelObject
    {
        internal override ModelObjectEnum ObjectType => ModelObjectEnum.UNKNOWN;
    }
}
