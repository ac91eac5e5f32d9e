// Stand-in for the CAD host's Tekla.Structures.Model.ModelInfo: where the open model lives.
namespace Tekla.Structures.Model
{
    public class ModelInfo
    {
        public string ModelPath { get; internal set; }
    }
}
