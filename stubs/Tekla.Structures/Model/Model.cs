// Stand-in for the CAD host's Tekla.Structures.Model.Model: the connection to the open model (see ModelState).
using System;

namespace Tekla.Structures.Model
{
    public class Model
    {
        private readonly ModelState model = ModelState.Current;

        public bool GetConnectionStatus() => model.IsOpen;

        public ModelInfo GetInfo() => new ModelInfo { ModelPath = model.ModelPath };

        public ProjectInfo GetProjectInfo() => new ProjectInfo(model);

        public WorkPlaneHandler GetWorkPlaneHandler() => new WorkPlaneHandler(model);

        public ModelSelector GetModelObjectSelector() => new ModelSelector(model);

        /// <summary>Changes are kept as they are made, so there is nothing left to write.</summary>
        public bool CommitChanges() => model.IsOpen;

        public bool CommitChanges(string comment) => CommitChanges();

        /// <summary>The GUID of the object with the identifier's ID; empty when there is none.</summary>
        public string GetGUIDByIdentifier(Identifier identifier)
        {
            var found = model.Objects(o => identifier != null && o.Identifier.ID == identifier.ID);
            return found.Count > 0 ? found[0].Identifier.GUID.ToString() : string.Empty;
        }

        /// <summary>Null when no object has the GUID.</summary>
        public Identifier GetIdentifierByGUID(string guid) => Guid.TryParse(guid, out var g) ? model.FindIdentifier(g) : null;
    }
}
