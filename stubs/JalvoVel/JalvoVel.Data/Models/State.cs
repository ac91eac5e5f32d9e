// Stands in for the cloud service's data model: the bits of a model element state.
namespace JalvoVel.Data.Models
{
    public enum State
    {
        Selected = 1
    }
}
