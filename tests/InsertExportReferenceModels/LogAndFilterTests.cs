using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IfcModelCollaboration;
using Tekla.Structures;
using Xunit;
using FilterData = InsertExportReferenceModels.FilterData;
using FilterHandler = InsertExportReferenceModels.FilterHandler;
using ModelFormat = InsertExportReferenceModels.ExportModels.ModelFormat;

namespace Tests.InsertExportReferenceModels
{
    public class LogAndFilterTests : CadModelTest
    {
        [Fact]
        public void HandleLog_ExportLogWithErrors_CopiesItAndReturnsFalse()
        {
            AddBeam("BEAM");
            // An empty profile gives this beam a conversion error, so the log reports one error.
            AddBeam("PLATE", profile: string.Empty);
            var guid = string.Empty;
            var errorInfo = string.Empty;
            Api.Export(ModelFormat.ifc, ExportFolder, ExportContentOptions.AllObjects, Content("Frame"), false, string.Empty, new Dictionary<string, string>(), string.Empty, ref guid, false, out _, ref errorInfo);
            var copies = Directory.CreateDirectory(Path.Combine(ModelFolder, "logs")).FullName;

            // A log with errors is copied into the copies folder and the call returns false.
            Assert.False(Api.HandleLog("Frame", ExportFolder, copies));

            Assert.Contains("* Errors: 1", File.ReadAllText(Path.Combine(copies, "Frame.log")));
        }

        [Fact]
        public void HandleLog_WithoutLog_ReturnsTrue()
        {
            // No Frame.log exists in this folder, so there is nothing to report.
            Assert.True(Api.HandleLog("Frame", ModelFolder, ModelFolder));
        }

        [Fact]
        public void CreateObjectList_WritesTheTitleAndOneGuidLineEach()
        {
            var guid = Guid.NewGuid().ToString();
            var file = Path.Combine(ModelFolder, "objects.txt");

            Api.CreateObjectList(file, new List<string> { guid, "ID123" }, "Conversion errors");

            // The title comes first, then every entry prefixed with "GUID:ID", whether or not it
            // is a GUID.
            Assert.Equal(new[] { "Conversion errors", "GUID:ID" + guid, "GUID:ID123" }, File.ReadAllLines(file));
        }

        [Fact]
        public void GetFilters_ListsModelThenProjectThenSystemFilters_AndHandleFilterCheckCopiesOneIntoTheModel()
        {
            var attributes = Directory.CreateDirectory(Path.Combine(ModelFolder, "Attributes")).FullName;
            File.WriteAllText(Path.Combine(attributes, "Columns.SObjGrp"), "NAME=COLUMN");
            var project = Folder("project", "Beams");
            var system = Folder("system", "Walls");
            Environment.SetEnvironmentVariable("XS_PROJECT", project);
            // XS_SYSTEM holds folders separated by ";". The first one does not exist and adds no
            // filters.
            Environment.SetEnvironmentVariable("XS_SYSTEM", Path.Combine(ModelFolder, "none") + ";" + system);
            var handler = new FilterHandler();

            var filters = handler.GetFilters();

            // Filters are ordered model first, then project, then system.
            Assert.Equal(new[] { "Columns", "Beams", "Walls" }, filters.Select(f => f.Filter));
            // Copies the project filter "Beams" into the model's Attributes folder.
            handler.HandleFilterCheck(filters[1]);
            Assert.True(File.Exists(Path.Combine(attributes, "Beams.SObjGrp")));
        }

        private string Folder(string name, string filter)
        {
            // Sits beside the model folder under the test root, so Dispose removes it.
            var folder = Directory.CreateDirectory(Path.Combine(ModelFolder, "..", name)).FullName;
            File.WriteAllText(Path.Combine(folder, filter + ".SObjGrp"), "NAME=" + filter.ToUpperInvariant());
            return folder;
        }
    }
}
