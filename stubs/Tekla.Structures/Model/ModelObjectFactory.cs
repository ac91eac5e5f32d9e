// Stand-in for the CAD host's model ModelObjectFactory: the model object with a given identifier.
namespace Tekla.Structures.Model
{
    public static class ModelObjectFactory
    {
        /// <summary>The object, in the current work plane, with the identifier's ID; null when there is none.</summary>
        public static ModelObject GetCorrectInstance(Model model, Identifier identifier)
        {
            if (identifier == null || !identifier.IsValid())
            {
                return null;
            }

            var found = ModelState.Current.Objects(o => o.Identifier.ID == identifier.ID);
            return found.Count > 0 ? found[0] : null;
        }
    }
}
