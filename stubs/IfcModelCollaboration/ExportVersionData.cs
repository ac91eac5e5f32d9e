// Stand-in for the IFC export settings library's ExportVersionData: the stored settings of one named export.
namespace IfcModelCollaboration
{
    public class ExportVersionData
    {
        public string Name { get; set; }

        public string NameFull { get; set; }

        public ExportContentOptions Content { get; set; }

        public string Filter { get; set; }

        public string StandardFile { get; set; }

        public string Guid { get; set; }
    }
}
