// Stand-in for the CAD host's Tekla.Structures.Model.ModelObjectEnumerator: walks a list of model objects.
using System.Collections;
using System.Collections.Generic;

namespace Tekla.Structures.Model
{
    public class ModelObjectEnumerator : IEnumerator, IEnumerable
    {
        private readonly List<ModelObject> objects;
        private int index = -1;

        internal ModelObjectEnumerator(List<ModelObject> objects) { this.objects = objects; }

        public ModelObject Current => index >= 0 && index < objects.Count ? objects[index] : null;

        object IEnumerator.Current => Current;

        public bool MoveNext() => ++index < objects.Count;

        public void Reset() => index = -1;

        public IEnumerator GetEnumerator() => this;
    }
}
