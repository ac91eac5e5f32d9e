// Stand-in for the IFC model library (Tekla.Technology.IfcLib): every instance of a file: its STEP
// instance number (id.key) and its entity type.
namespace Tekla.Technology.IfcLib
{
    public interface IIfcEntity
    {
        EntityId id { get; }

        IfcEntityType ifcType { get; }
    }

    public class EntityId
    {
        public EntityId(int key)
        {
            this.key = key;
        }

        public int key { get; }
    }
}
