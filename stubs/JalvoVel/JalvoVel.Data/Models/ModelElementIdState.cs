// Stands in for the cloud service's data model: the state of the model element with the given source id.
namespace JalvoVel.Data.Models
{
    public class ModelElementIdState : ModelElementState
    {
        public string SourceId { get; set; }
    }
}
