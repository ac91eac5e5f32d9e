using System.Collections.Generic;

namespace WelsaRo.Models
{
    /// <summary>
    /// What the export settings dialog starts from: the export name, the names already in the
    /// folder, the filters, the standard files and any stored settings of that name.
    /// </summary>
    public class ExportSettingsDialogParameters
    {
        public string Name { get; set; }

        public IEnumerable<string> ExistingFilesNames { get; set; }

        public IEnumerable<string> StandardFiles { get; set; }

        public IEnumerable<InsertExportReferenceModels.FilterData> Filters { get; set; }

        public IfcModelCollaboration.ExportVersionData ExportVersion { get; set; }
    }
}
