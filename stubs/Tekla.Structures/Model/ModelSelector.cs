// Stand-in for the CAD host's model-side object selector (what Model.GetModelObjectSelector returns), named apart
// from the UI selector because callers import both namespaces. Filters are *.SObjGrp files in the model's
// attributes folder, then XS_PROJECT, XS_FIRM and XS_SYSTEM; each line "NAME=..", "PROFILE=.." or "MATERIAL=.."
// must match (case-insensitive); lines starting with '#' are comments.
using System;
using System.IO;
using System.Linq;

namespace Tekla.Structures.Model
{
    public class ModelSelector
    {
        private readonly ModelState model;

        internal ModelSelector(ModelState model) { this.model = model; }

        public ModelObjectEnumerator GetAllObjectsWithType(ModelObject.ModelObjectEnum type) =>
            new ModelObjectEnumerator(model.Objects(o => o.ObjectType == type));

        /// <summary>The objects whose box meets the box between the two corners (in the current work plane).</summary>
        public ModelObjectEnumerator GetObjectsByBoundingBox(Geometry3d.Point min, Geometry3d.Point max)
        {
            var box = Boxes.ToGlobal(model.Plane, min, max);
            return new ModelObjectEnumerator(model.Objects(o => o.GlobalBox != null && Boxes.Meet(o.GlobalBox, box)));
        }

        /// <summary>Nothing when the filter file is not found.</summary>
        public ModelObjectEnumerator GetFilteredObjectsWithType(ModelObject.ModelObjectEnum type, string filterName)
        {
            var file = model.SearchFolders().Select(f => Path.Combine(f, filterName + ".SObjGrp")).FirstOrDefault(File.Exists);
            var rules = file == null ? null : File.ReadAllLines(file).Select(l => l.Trim())
                .Where(l => l.Length > 0 && !l.StartsWith("#")).Select(l => l.Split(new[] { '=' }, 2)).ToList();
            return new ModelObjectEnumerator(model.Objects(o => rules != null && o.ObjectType == type && rules.All(r => Matches(o, r))));
        }

        private static bool Matches(ModelObject modelObject, string[] rule)
        {
            var beam = modelObject as Beam;
            string value;
            switch (rule[0].Trim().ToUpperInvariant())
            {
                case "NAME": value = beam?.Name; break;
                case "PROFILE": value = beam?.Profile.ProfileString; break;
                case "MATERIAL": value = beam?.Material.MaterialString; break;
                default: return false;
            }
            return rule.Length == 2 && string.Equals(value, rule[1].Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
