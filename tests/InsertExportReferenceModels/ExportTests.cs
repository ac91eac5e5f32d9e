using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using IfcModelCollaboration;
using Tekla.Structures;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Xunit;
using ModelFormat = InsertExportReferenceModels.ExportModels.ModelFormat;

namespace Tests.InsertExportReferenceModels
{
    public class ExportTests : CadModelTest
    {
        /// <summary>
        /// Supplies the arguments most tests leave alone. A null folder means ExportFolder, but
        /// string.Empty is passed through unchanged, which the missing-folder test relies on.
        /// </summary>
        private List<string> Export(ModelFormat format, ExportContentOptions content, Dictionary<string, List<Identifier>> names, out string errorInfo,
            bool keepExisting = false, string filter = "", Dictionary<string, string> attributes = null, bool drv = false, string folder = null)
        {
            var instanceGuid = string.Empty;
            errorInfo = string.Empty;
            return Api.Export(format, folder ?? ExportFolder, content, names, keepExisting, string.Empty, attributes ?? new Dictionary<string, string>(),
                filter, ref instanceGuid, drv, out _, ref errorInfo);
        }

        [Fact]
        public void Export_IfcOfAllObjects_WritesNamedIfcAndItsLog()
        {
            var column = AddBeam("COLUMN");
            var beam = AddBeam("BEAM");

            // With a null list and AllObjects, the whole model goes into a file named after the
            // dictionary key.
            var failed = Export(ModelFormat.ifc, ExportContentOptions.AllObjects, Content("Frame"), out var errorInfo);

            Assert.Empty(failed);
            Assert.Equal(string.Empty, errorInfo);
            Assert.Contains(column.Identifier.GUID.ToString(), Exported("Frame.ifc"));
            Assert.Contains(beam.Identifier.GUID.ToString(), Exported("Frame.ifc"));
            Assert.Contains("Exported objects: 2", Exported("Frame.log"));
        }

        [Theory]
        [InlineData(ModelFormat.dwg, "Frame.dwg")]
        [InlineData(ModelFormat.dgn, "Frame.dgn")]
        public void Export_DrawingFormatOfAllObjects_WritesNamedFileListingThem(ModelFormat format, string file)
        {
            var beam = AddBeam("BEAM");

            Assert.Empty(Export(format, ExportContentOptions.AllObjects, Content("Frame"), out _));

            Assert.Contains(beam.Identifier.GUID.ToString(), Exported(file));
        }

        [Fact]
        public void Export_DwgAndSkp_WritesBothWithTheSketchUpOptions()
        {
            AddBeam("BEAM");
            // The value "1" for Parts is reported as "Parts: yes" in the .skp output.
            var attributes = new Dictionary<string, string> { { "Parts", "1" } };

            Assert.Empty(Export(ModelFormat.dwgAndSkp, ExportContentOptions.AllObjects, Content("Frame"), out _, attributes: attributes));

            Assert.True(File.Exists(Path.Combine(ExportFolder, "Frame.dwg")));
            Assert.Contains("Content: all objects", Exported("Frame.skp"));
            Assert.Contains("Parts: yes", Exported("Frame.skp"));
        }

        [Theory]
        [InlineData(ExportContentOptions.AllObjectsExceptFromSelected)]
        [InlineData(ExportContentOptions.Selected)]
        public void Export_DwgAndSkpOfListedObjects_WritesBothWithTheSelection(ExportContentOptions content)
        {
            var listed = AddBeam("LISTED");
            var other = AddBeam("OTHER");

            // Both content options are described as "selected objects" in the .skp output.
            Assert.Empty(Export(ModelFormat.dwgAndSkp, content, Content("Frame", listed), out _));

            Assert.Contains(listed.Identifier.GUID.ToString(), Exported("Frame.dwg"));
            Assert.DoesNotContain(other.Identifier.GUID.ToString(), Exported("Frame.dwg"));
            Assert.Contains("Content: selected objects", Exported("Frame.skp"));
        }

        [Fact]
        public void Export_AllObjectsExceptFromSelected_ExportsListedAndSelectedObjects()
        {
            var listed = AddBeam("LISTED");
            var selected = AddBeam("SELECTED");
            var other = AddBeam("OTHER");
            // This selection goes through the UI selector. AllObjectsExceptFromSelected then
            // exports the listed beam and the selected beam, but not OTHER.
            new ModelObjectSelector().Select(new ArrayList { selected });

            Assert.Empty(Export(ModelFormat.ifc, ExportContentOptions.AllObjectsExceptFromSelected, Content("Frame", listed), out _));

            var ifc = Exported("Frame.ifc");
            Assert.Contains(listed.Identifier.GUID.ToString(), ifc);
            Assert.Contains(selected.Identifier.GUID.ToString(), ifc);
            Assert.DoesNotContain(other.Identifier.GUID.ToString(), ifc);
        }

        [Fact]
        public void Export_Filtered_ExportsTheObjectsTheFilterMatches()
        {
            var column = AddBeam("COLUMN");
            var beam = AddBeam("BEAM");
            // A filter is a .SObjGrp file in the model's attributes folder, and its name is the
            // file name without the extension.
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(ModelFolder, "attributes")).FullName, "Columns.SObjGrp"), "NAME=COLUMN");

            Assert.Empty(Export(ModelFormat.ifc, ExportContentOptions.Filtered, Content("Frame"), out _, filter: "Columns"));

            Assert.Contains(column.Identifier.GUID.ToString(), Exported("Frame.ifc"));
            Assert.DoesNotContain(beam.Identifier.GUID.ToString(), Exported("Frame.ifc"));
        }

        [Fact]
        public void Export_FilterMatchingNothing_ReportsNothingSelectedAndWritesNoFile()
        {
            AddBeam("BEAM");

            var failed = Export(ModelFormat.ifc, ExportContentOptions.Filtered, Content("Frame"), out var errorInfo, filter: "Missing");

            Assert.Empty(failed);
            // The message has the form "<name> nothing selected: Filter: <filter>". The name is
            // not reported as failed.
            Assert.Contains("Frame nothing selected: Filter: Missing", errorInfo);
            Assert.False(File.Exists(Path.Combine(ExportFolder, "Frame.ifc")));
        }

        [Fact]
        public void Export_WithNoModelOpen_ReturnsTheNameAsFailed()
        {
            // Without MODEL_FOLDER no model is open, so the name is returned as failed.
            Environment.SetEnvironmentVariable("MODEL_FOLDER", null);

            var failed = Export(ModelFormat.ifc, ExportContentOptions.AllObjects, Content("Frame"), out var errorInfo);

            Assert.Equal(new[] { "Frame" }, failed);
            Assert.Contains("Ifc pluging usage failed", errorInfo);
        }

        [Theory]
        [InlineData(false, "Frame")]
        [InlineData(true, null)]
        [InlineData(true, "")]
        public void Export_WithoutFolderOrContent_ReturnsNullAndTellsWhy(bool withFolder, string name)
        {
            // Three cases: an empty folder with content, a null dictionary, and an empty
            // dictionary (an empty name adds nothing). All three give null, not an empty list.
            var names = name == null ? null : new Dictionary<string, List<Identifier>>();
            if (name?.Length > 0) names.Add(name, null);

            var failed = Export(ModelFormat.ifc, ExportContentOptions.AllObjects, names, out var errorInfo, folder: withFolder ? ExportFolder : string.Empty);

            Assert.Null(failed);
            Assert.Contains("Export folder or content data error", errorInfo);
        }

        [Theory]
        [InlineData(true, 2)]
        [InlineData(false, 1)]
        public void Export_Again_KeepsTheOldFileOnlyWhenAsked(bool keepExisting, int ifcFiles)
        {
            AddBeam("BEAM");
            Export(ModelFormat.ifc, ExportContentOptions.AllObjects, Content("Frame"), out _);
            // The old file's write time becomes its suffix when it is kept: the year, month, day,
            // an underscore, then hours, minutes and seconds, as checked below.
            File.SetLastWriteTime(Path.Combine(ExportFolder, "Frame.ifc"), new DateTime(2020, 1, 2, 3, 4, 5));

            Assert.Empty(Export(ModelFormat.ifc, ExportContentOptions.AllObjects, Content("Frame"), out _, keepExisting));

            Assert.Equal(ifcFiles, Directory.GetFiles(ExportFolder, "Frame*.ifc").Length);
            Assert.Equal(keepExisting, File.Exists(Path.Combine(ExportFolder, "Frame20200102_030405.ifc")));
        }

        [Fact]
        public void Export_IfcXmlFormat_WritesNamedIfcXml()
        {
            var beam = AddBeam("BEAM");

            // Format "1" writes IFC XML, using the .ifcXML extension.
            Assert.Empty(Export(ModelFormat.ifc, ExportContentOptions.AllObjects, Content("Frame"), out _, attributes: new Dictionary<string, string> { { "Format", "1" } }));

            Assert.Contains(beam.Identifier.GUID.ToString(), Exported("Frame.ifcXML"));
        }

        [Fact]
        public void Export_WithDrv_WritesTheAttributeReport()
        {
            var beam = AddBeam("BEAM");
            // With drv set, this report definition in the model folder makes the export write
            // Frame.xsr, one semicolon-separated line per object.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dgn_attribute_info_file.drv.rpt"), Path.Combine(ModelFolder, "dgn_attribute_info_file.drv.rpt"));

            Assert.Empty(Export(ModelFormat.dgn, ExportContentOptions.AllObjects, Content("Frame"), out _, drv: true));

            Assert.Contains(beam.Identifier.GUID + ";" + beam.Identifier.ID + ";BEAM;BEAM;HEA200;S235", Exported("Frame.xsr"));
        }

        [Fact]
        public void ExportSdnf_NullListExportsAllObjectsEvenWithASelectionAndListExportsThose()
        {
            var listed = AddBeam("LISTED");
            var other = AddBeam("OTHER");
            new ModelObjectSelector().Select(new ArrayList { listed });
            // A key that already ends in ".lis" is used as the file name as it is; "some" is
            // written as some.lis. The null list exports every object, even though LISTED is
            // selected.
            var names = Content("all.lis");
            names.Add("some", new List<Identifier> { listed.Identifier });

            Assert.Empty(Api.ExportSdnf(ExportFolder, names, false));

            Assert.Contains(other.Identifier.GUID.ToString(), Exported("all.lis"));
            Assert.Contains(listed.Identifier.GUID.ToString(), Exported("some.lis"));
            Assert.DoesNotContain(other.Identifier.GUID.ToString(), Exported("some.lis"));
        }

        [Fact]
        public void ExportSdnf_WithoutFolderOrContent_ReturnsNull()
        {
            Assert.Null(Api.ExportSdnf(string.Empty, Content("all"), false));
            Assert.Null(Api.ExportSdnf(ExportFolder, new Dictionary<string, List<Identifier>>(), false));
        }

        [Fact]
        public void FixIfcModel_PlacesModelAtProjectOffsetAndLabelsMaterialTypes()
        {
            AddBeam("BEAM", material: "/STEEL");
            Export(ModelFormat.ifc, ExportContentOptions.AllObjects, Content("Frame"), out _);
            // The placement takes x and y only: the z value 500 does not appear in the point
            // checked below.
            Api.SetLocationValuesToUdas(false, "1000", "2000", "500", "0", false);

            Assert.True(Api.FixIfcModel(ExportFolder, new Dictionary<string, string> { { "S235", "STEEL" } }));

            var ifc = Exported("Frame.ifc");
            // Assumes entity #4 is a placement whose second argument refers to an
            // IFCAXIS2PLACEMENT3D, whose arguments are location, axis and reference direction.
            var placement = Arguments(ifc, Reference(Arguments(ifc, "4")[1]));
            Assert.Equal("IFCCARTESIANPOINT((1000.,2000.,0.))", Entity(ifc, Reference(placement[0])));
            Assert.Equal("IFCDIRECTION((0.,0.,1.))", Entity(ifc, Reference(placement[1])));
            Assert.Equal("IFCDIRECTION((1.,0.,0.))", Entity(ifc, Reference(placement[2])));
            // The map from S235 to STEEL turns the material "/STEEL" into "STEEL/S235".
            Assert.Contains("IFCMATERIAL('STEEL/S235')", ifc);
        }

        [Fact]
        public void FixIfcModel_LastEntityRelabelled_StillWritesTheNewPlacement()
        {
            Directory.CreateDirectory(ExportFolder);
            // A minimal file whose last entity before ENDSEC is the material.
            File.WriteAllLines(Path.Combine(ExportFolder, "Frame.ifc"), new[] { "ISO-10303-21;", "DATA;", "#1= IFCCARTESIANPOINT((0.,0.,0.));",
                "#2= IFCAXIS2PLACEMENT3D(#1,$,$);", "#3= IFCLOCALPLACEMENT($,#2);", "#4= IFCMATERIAL('/STEEL');", "ENDSEC;", "END-ISO-10303-21;" });

            Assert.True(Api.FixIfcModel(ExportFolder, new Dictionary<string, string> { { "S235", "STEEL" } }));

            var ifc = Exported("Frame.ifc");
            // Every #n reference after "(" or "," must resolve to exactly one entity line,
            // otherwise Entity throws and Assert.All fails.
            Assert.All(System.Text.RegularExpressions.Regex.Matches(ifc, @"[(,]#(\d+)").Cast<System.Text.RegularExpressions.Match>(),
                m => Entity(ifc, m.Groups[1].Value));
            Assert.Contains("IFCMATERIAL('STEEL/S235')", ifc);
        }

        [Theory]
        [InlineData("45", 0.70710678, -0.70710678)]
        [InlineData("-135", -0.70710678, 0.70710678)]
        [InlineData("-300", 0.5, -0.8660254)]
        public void FixIfcModel_TurnsModelAgainstProjectRotation(string rotation, double x, double y)
        {
            AddBeam("BEAM");
            Export(ModelFormat.ifc, ExportContentOptions.AllObjects, Content("Frame"), out _);
            Api.SetLocationValuesToUdas(false, "0", "0", "0", rotation, true);

            Assert.True(Api.FixIfcModel(ExportFolder, new Dictionary<string, string>()));

            var ifc = Exported("Frame.ifc");
            var direction = Entity(ifc, Reference(Arguments(ifc, Reference(Arguments(ifc, "4")[1]))[2]));
            // Drops the 14 characters of "IFCDIRECTION((" and the closing "))", leaving "x,y".
            var xy = direction.Substring(14, direction.Length - 16).Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            Assert.Equal(x, xy[0], 6);
            Assert.Equal(y, xy[1], 6);
        }

        /// <summary>
        /// Lines are trimmed, so CRLF files also match. Splitting at the first "=" only keeps any
        /// "=" inside the entity text, and Single throws on a missing or repeated id.
        /// </summary>
        private static string Entity(string ifc, string id) =>
            ifc.Split('\n').Select(l => l.Trim()).Single(l => l.StartsWith("#" + id + "=")).Split(new[] { '=' }, 2)[1].Trim().TrimEnd(';');

        private static string[] Arguments(string ifc, string id)
        {
            var entity = Entity(ifc, id);
            // Takes the text between the first "(" and the last character. Splitting on "," gives
            // the right arguments only when none is a nested list, so use it only on entities
            // whose arguments are plain references.
            return entity.Substring(entity.IndexOf('(') + 1, entity.Length - entity.IndexOf('(') - 2).Split(',');
        }

        private static string Reference(string argument) => argument.Trim().TrimStart('#');
    }
}
