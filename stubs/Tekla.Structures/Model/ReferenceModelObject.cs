// Stand-in for the CAD host's model ReferenceModelObject: an object of a reference model, with the box it takes
// and the attributes read from its file, which it reports as report properties. The constructor is the host's
// side (the host makes these objects when it reads a reference model); Insert adds one to the model.
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    public class ReferenceModelObject : ModelObject
    {
        private readonly Dictionary<string, object> attributes;
        private readonly ReferenceModelObject father;
        private readonly AABB box;

        /// <summary>An object between two corners (in the current work plane) with its attributes, inside its father.</summary>
        public ReferenceModelObject(Point min, Point max, IDictionary<string, object> attributes, ReferenceModelObject father = null)
        {
            box = Boxes.ToGlobal(ModelState.Current.Plane, min, max);
            this.attributes = new Dictionary<string, object>(attributes);
            this.father = father;
        }

        internal override ModelObjectEnum ObjectType => ModelObjectEnum.UNKNOWN;

        /// <summary>The object this one belongs to (e.g. the assembly of a part); null for a top-level object.</summary>
        public ReferenceModelObject GetFather() => father;

        internal override AABB GlobalBox => box;

        internal override object ReportProperty(string name) =>
            attributes.TryGetValue(name, out var value) ? value : base.ReportProperty(name);
    }
}
