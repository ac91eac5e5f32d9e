// Stand-in for the CAD host's model Part: a model part; each part is the main part of its own assembly.
namespace Tekla.Structures.Model
{
    public abstract class Part : ModelObject
    {
        // Shared by the copies of this part, as they are one object of the model.
        private readonly Assembly assembly = new Assembly();

        public Assembly GetAssembly() => assembly;
    }
}
