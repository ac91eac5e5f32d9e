// Stand-in for the IFC model library (Tekla.Technology.IfcLib): the instances of one entity type
// read from a file. The container made for a request holds the interface of the requested type,
// so callers cast it to EntityContainer<T> of that interface.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Tekla.Technology.IfcLib
{
    public abstract class EntityContainer : IEnumerable<IIfcEntity>
    {
        internal abstract IEnumerable<IIfcEntity> Entities { get; }

        public IEnumerator<IIfcEntity> GetEnumerator()
        {
            return Entities.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class EntityContainer<T> : EntityContainer where T : class, IIfcEntity
    {
        private readonly List<T> items;

        internal EntityContainer(IEnumerable<IIfcEntity> entities)
        {
            items = entities.OfType<T>().ToList();
        }

        internal override IEnumerable<IIfcEntity> Entities => items;

        public new IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        /// <summary>A new list of the instances on every call, so a caller may add to it.</summary>
        public List<T> GetAllObjects()
        {
            return new List<T>(items);
        }
    }
}
