// Stands in for the cloud service's data model: the state of a model element in a view (bits of State).
namespace JalvoVel.Data.Models
{
    public class ModelElementState
    {
        public int State { get; set; }
    }
}
