// Stand-in for the CAD host's Tekla.Structures.Model.Material: the material grade of a part.
namespace Tekla.Structures.Model
{
    public class Material
    {
        public string MaterialString { get; set; } = string.Empty;
    }
}
