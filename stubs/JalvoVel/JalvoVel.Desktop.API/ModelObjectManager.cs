// Stand-in for the desktop viewer's API ModelObjectManager: the objects of the open project's models, found by a
// filter, and their selection.
using System.Collections.Generic;
using System.Linq;
using JalvoVel.Desktop.API.Common;

namespace JalvoVel.Desktop.API
{
    public class ModelObjectManager
    {
        /// <summary>The objects of the models loaded in the project (the viewer's side).</summary>
        public List<ModelObject> Objects { get; } = new List<ModelObject>();

        public List<ModelObject> GetModelObjects(ModelObjectFilter filter) => GetModelObjects(filter, ObjectSelectionMode.Object);

        public List<ModelObject> GetModelObjects(ModelObjectFilter filter, ObjectSelectionMode mode) =>
            Objects.Where(filter.Matches).ToList();

        /// <summary>Selects or unselects the objects; null means every object.</summary>
        public void SetSelected(bool selected, IEnumerable<ModelObject> objects)
        {
            foreach (var modelObject in objects ?? Objects)
            {
                modelObject.IsSelected = selected;
            }
        }
    }
}
