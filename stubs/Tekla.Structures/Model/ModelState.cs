// Stand-in for the CAD program's open model: what is inserted, modified and deleted, the selection, the work plane
// and the project's user properties, kept in memory per model folder. The open model is the folder named by the
// environment variable MODEL_FOLDER; an unset or missing folder means no model is open.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Tekla.Structures.Model
{
    internal class ModelState
    {
        internal const string ModelFolderVariable = "MODEL_FOLDER";
        private static readonly Dictionary<string, ModelState> Models = new Dictionary<string, ModelState>();

        private readonly SortedDictionary<int, ModelObject> objects = new SortedDictionary<int, ModelObject>();
        private List<int> selection = new List<int>();
        private int lastId;

        internal readonly string ModelPath;
        internal readonly Dictionary<string, object> UserProperties = new Dictionary<string, object>();
        internal TransformationPlane Plane = new TransformationPlane();
        internal readonly List<BasePoint> BasePoints = new List<BasePoint>();

        private ModelState(string modelPath) { ModelPath = modelPath; }

        internal static ModelState Current
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable(ModelFolderVariable) ?? string.Empty;
                lock (Models)
                {
                    if (!Models.TryGetValue(folder, out var state))
                    {
                        state = new ModelState(folder);
                        Models.Add(folder, state);
                    }
                    return state;
                }
            }
        }

        internal bool IsOpen => ModelPath.Length > 0 && Directory.Exists(ModelPath);

        /// <summary>The model folder, then the project, firm and system folders, as the host searches them.</summary>
        internal IEnumerable<string> SearchFolders()
        {
            // The model's attributes folder, whatever the case of its name: callers write both "attributes" and "Attributes".
            var attributes = Directory.Exists(ModelPath) ? Directory.GetDirectories(ModelPath).Where(d => Path.GetFileName(d).Equals("attributes", StringComparison.OrdinalIgnoreCase)).ToList() : new List<string>();
            foreach (var folder in attributes.DefaultIfEmpty(Path.Combine(ModelPath, "attributes"))) yield return folder;
            foreach (var option in new[] { "XS_PROJECT", "XS_FIRM", "XS_SYSTEM" })
            {
                var value = string.Empty;
                TeklaStructuresSettings.GetAdvancedOption(option, ref value);
                foreach (var folder in value.Split(';').Where(f => f.Length > 0)) yield return folder;
            }
        }

        internal string FindFile(string fileName) =>
            SearchFolders().Prepend(ModelPath).Select(f => Path.Combine(f, fileName)).FirstOrDefault(File.Exists);

        internal bool Insert(ModelObject modelObject)
        {
            if (!IsOpen || !modelObject.ToModel(this)) return false;
            lock (objects)
            {
                modelObject.Identifier = new Identifier(++lastId, Guid.NewGuid());
                objects.Add(lastId, modelObject.Copy());
            }
            return true;
        }

        internal bool Modify(ModelObject modelObject)
        {
            lock (objects)
            {
                var id = modelObject.Identifier;
                if (id == null || !objects.TryGetValue(id.ID, out var stored) || stored.GetType() != modelObject.GetType()) return false;
                if (!modelObject.ToModel(this)) return false;
                modelObject.Identifier = stored.Identifier;
                objects[id.ID] = modelObject.Copy();
                return true;
            }
        }

        internal bool Delete(ModelObject modelObject)
        {
            lock (objects)
            {
                return modelObject.Identifier != null && objects.Remove(modelObject.Identifier.ID);
            }
        }

        /// <summary>Copies of the objects, in the current work plane.</summary>
        internal List<ModelObject> Objects(Func<ModelObject, bool> where = null)
        {
            lock (objects)
            {
                return objects.Values.Where(o => where == null || where(o)).Select(o => o.FromModel(this)).ToList();
            }
        }

        internal Identifier FindIdentifier(Guid guid) => Objects(o => o.Identifier.GUID == guid).FirstOrDefault()?.Identifier;

        /// <summary>Objects that are not in the model are left out; an empty list clears the selection.</summary>
        internal bool Select(IEnumerable<ModelObject> toSelect)
        {
            lock (objects)
            {
                selection = toSelect.Where(o => o?.Identifier != null)
                    .Select(o => objects.Values.FirstOrDefault(s => s.Identifier.ID == o.Identifier.ID || (o.Identifier.ID == 0 && s.Identifier.GUID == o.Identifier.GUID)))
                    .Where(s => s != null).Select(s => s.Identifier.ID).Distinct().ToList();
            }
            return true;
        }

        internal List<ModelObject> Selected() => Objects(o => selection.Contains(o.Identifier.ID));

        /// <summary>Parts are what the exporters write: everything but the reference models.</summary>
        internal List<ModelObject> Parts(bool all) =>
            Objects(o => !(o is ReferenceModel) && (all || selection.Contains(o.Identifier.ID)));
    }
}
