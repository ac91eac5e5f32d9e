// Stand-in for the CAD host's Tekla.Structures.Model.UI.ModelObjectSelector: the user's selection in the open model.
using System.Collections;
using System.Linq;

namespace Tekla.Structures.Model.UI
{
    public class ModelObjectSelector
    {
        private readonly ModelState model = ModelState.Current;

        /// <summary>Selects the objects with the identifiers of the given ones; an empty list clears the selection.</summary>
        public bool Select(ArrayList objects) => model.Select(objects.OfType<ModelObject>());

        public ModelObjectEnumerator GetSelectedObjects() => new ModelObjectEnumerator(model.Selected());
    }
}
