// Stand-in for the desktop viewer's API ModelObject: an object of the project's models, known by its IFC GUID.
namespace JalvoVel.Desktop.API
{
    public class ModelObject
    {
        public string Identifier { get; set; }

        public bool IsSelected { get; internal set; }
    }
}
