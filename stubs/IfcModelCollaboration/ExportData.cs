// Stand-in for the IFC export settings library's ExportData: where one export's settings live in the model folder.
namespace IfcModelCollaboration
{
    public class ExportData
    {
        internal string InstanceFolder { get; set; }

        internal string Name { get; set; }
    }
}
