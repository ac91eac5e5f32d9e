using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using IfcModelCollaboration;
using InsertExportReferenceModels;
using Tekla.Structures;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Api = InsertExportReferenceModels.InsertExportReferenceModels;

namespace InsertExportReferenceModelsExample
{
    /// <summary>
    /// Runs the library's calls against the CAD stand-in: the model folder given is the open model (a few parts are
    /// inserted into it), the exports go to the export folder, and each call prints what it produced.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1 || !Directory.Exists(args[0]))
            {
                Console.WriteLine("Usage: InsertExportReferenceModelsExample.exe <model folder> [<export folder>]");
                return 1;
            }
            var modelFolder = Path.GetFullPath(args[0]);
            var exportFolder = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(modelFolder, "export"));
            Environment.SetEnvironmentVariable("MODEL_FOLDER", modelFolder);
            SetUpSketchUpConverter();

            var column = Insert("COLUMN", "HEA200", "S355");
            var beam = Insert("BEAM", "IPE300", "S235");
            Insert("PLATE", "PL10*200", "/STEEL");
            Console.WriteLine("Model " + modelFolder + ": COLUMN, BEAM and PLATE inserted");
            var api = new Api();

            foreach (var format in new[] { ExportModels.ModelFormat.ifc, ExportModels.ModelFormat.dwg, ExportModels.ModelFormat.dgn, ExportModels.ModelFormat.skp })
            {
                Export(api, format, exportFolder, ExportContentOptions.AllObjects, "Frame", null, string.Empty, false);
            }
            Export(api, ExportModels.ModelFormat.dwgAndSkp, exportFolder, ExportContentOptions.AllObjects, "Both", null, string.Empty, false);
            Export(api, ExportModels.ModelFormat.ifc, exportFolder, ExportContentOptions.Filtered, "Columns", null, "Columns", false);
            new ModelObjectSelector().Select(new ArrayList { beam });
            Export(api, ExportModels.ModelFormat.ifc, exportFolder, ExportContentOptions.AllObjectsExceptFromSelected, "ColumnAndSelected", new List<Identifier> { column.Identifier }, string.Empty, false);
            Export(api, ExportModels.ModelFormat.dgn, exportFolder, ExportContentOptions.AllObjects, "Attributes", null, string.Empty, true);
            Export(api, ExportModels.ModelFormat.ifc, exportFolder, ExportContentOptions.AllObjects, "Frame", null, string.Empty, false, true);
            Show("Export to an empty folder name", api.Export(ExportModels.ModelFormat.ifc, string.Empty, ExportContentOptions.AllObjects, Names("Frame", null), false, string.Empty, new Dictionary<string, string>(), string.Empty, ref Unused, false, out _, ref Unused) == null ? "null" : "a list");

            Show("ExportSdnf failed", api.ExportSdnf(exportFolder, Names("Frame", null), false));
            ShowFile(Path.Combine(exportFolder, "Frame.lis"));

            var checkedFile = string.Empty;
            Show("CheckMaterials", api.CheckMaterials(modelFolder, new List<string> { "STEEL/S355", "/S235" }, ref checkedFile, out var materialTypes, out _, out var saved, out var grades, out var showDialog));
            Show("  types", materialTypes.Select(t => t.Key + "=" + t.Value));
            Show("  grades without a type", grades);
            Show("  showDialog", showDialog);
            Show("  written", checkedFile);
            Show("IncludeMaterialTypes", api.IncludeMaterialTypes(modelFolder, exportFolder) + " " + File.Exists(Path.Combine(exportFolder, "Materials.xml")));

            api.SetLocationValuesToUdas(true, "3'-3 3/8\"", "-6'", "0", "30", false);
            api.SetLocationValuesToUdas(false, "100", "200", "5000", "30", true);
            api.GetStoredLocationInformation(true, out var x, out var y, out var z, out var r, false);
            Show("GetStoredLocationInformation (imperial, project)", new[] { x, y, z, r });
            api.GetStoredLocationInformation(false, out x, out y, out z, out r, true);
            Show("GetStoredLocationInformation (local)", new[] { x, y, z, r });
            Show("GetOffsetInformation", api.GetOffsetInformation().Rows[0].ItemArray);
            api.TranslateLocationDoublesToStrings(true, 1000, -1E17, 25.4, 45, out x, out y, out z, out r);
            Show("TranslateLocationDoublesToStrings (imperial)", new[] { x, y, z, r });
            Show("GetUiLocationValues", api.GetUiLocationValues(true, "1'", "-2'", "0", "450", out var ox, out var oy, out var oz, out var or) + " " + string.Join(", ", ox, oy, oz, or));

            var unfixed = File.ReadAllLines(Path.Combine(exportFolder, "Frame.ifc"));
            Show("FixIfcModel", api.FixIfcModel(exportFolder, materialTypes));
            ShowFile(Path.Combine(exportFolder, "Frame.ifc"), l => !unfixed.Contains(l));

            Show("StoreProfilesInformation", api.StoreProfilesInformation(exportFolder, new List<string> { "HEA200", "IPE300", "PL10*200", "XYZ" }, out _));
            var profiles = new DataSet();
            profiles.ReadXml(Path.Combine(exportFolder, "Profiles.xml"));
            Show("  Profiles.xml", profiles.Tables["Profiles"].Rows.Cast<DataRow>().Select(p => string.Join("/", p.ItemArray)));

            var logs = Directory.CreateDirectory(Path.Combine(exportFolder, "logs")).FullName;
            Show("HandleLog Frame (no errors)", api.HandleLog("Frame", exportFolder, logs));
            api.CreateObjectList(Path.Combine(exportFolder, "objects.txt"), new List<string> { column.Identifier.GUID.ToString() }, "Objects to check");
            ShowFile(Path.Combine(exportFolder, "objects.txt"));

            var handler = new Model().GetWorkPlaneHandler();
            Show("SetProjectWorkPlane", api.SetProjectWorkPlane(out var previousPlane, out _) + ", origin now at " + handler.GetCurrentTransformationPlane().TransformationMatrixToLocal.Transform(new Point()));
            Show("ChangeWorkPlane", api.ChangeWorkPlane(previousPlane) + ", origin now at " + handler.GetCurrentTransformationPlane().TransformationMatrixToLocal.Transform(new Point()));

            Show("UpdateProjectOriginSymbol", api.UpdateProjectOriginSymbol(1000, 2000, 0, 30));
            Show("GetLocationFromSymbol", api.GetLocationFromSymbol(out ox, out oy, out oz, out or) + " " + string.Join(", ", ox, oy, oz, Math.Round(or, 6)));
            api.ZoomToLocalSymbol();
            Show("ZoomToLocalSymbol selected", new ModelObjectSelector().GetSelectedObjects().Cast<ReferenceModel>().Select(s => s.Filename));
            api.HideProjectOrigin();
            Show("HideProjectOrigin", new Model().GetModelObjectSelector().GetAllObjectsWithType(ModelObject.ModelObjectEnum.REFERENCE_MODEL).Cast<ReferenceModel>().Select(s => s.Visibility));

            Show("GetIdentifierByGuid", api.GetIdentifierByGuid(beam.Identifier.GUID.ToString()));

            var filterHandler = new FilterHandler();
            var filters = filterHandler.GetFilters();
            Show("GetFilters", filters.Select(f => f.Filter + " (" + f.Path + ")"));
            return 0;
        }

        private static string Unused = string.Empty;

        private static Beam Insert(string name, string profile, string material)
        {
            var part = new Beam { Name = name, Profile = { ProfileString = profile }, Material = { MaterialString = material } };
            part.Insert();
            return part;
        }

        private static Dictionary<string, List<Identifier>> Names(string name, List<Identifier> objects) =>
            new Dictionary<string, List<Identifier>> { { name, objects } };

        private static void Export(Api api, ExportModels.ModelFormat format, string folder, ExportContentOptions content, string name, List<Identifier> objects, string filter, bool drv, bool keepExisting = false)
        {
            var instanceGuid = string.Empty;
            var errorInfo = string.Empty;
            var before = Directory.Exists(folder) ? Directory.GetFiles(folder).ToDictionary(f => f, File.GetLastWriteTimeUtc) : new Dictionary<string, DateTime>();
            var failed = api.Export(format, folder, content, Names(name, objects), keepExisting, string.Empty, new Dictionary<string, string> { { "Parts", "1" } }, filter, ref instanceGuid, drv, out var extension, ref errorInfo);
            Show("Export " + format + " " + content + (keepExisting ? " again, keeping the old file" : string.Empty) + " as " + name + extension + ": failed", failed);
            if (errorInfo.Length > 0) Show("  errorInfo", errorInfo.Trim());
            foreach (var file in Directory.GetFiles(folder).Where(f => !before.TryGetValue(f, out var time) || time != File.GetLastWriteTimeUtc(f)).OrderBy(f => f)) ShowFile(file);
        }

        private static void Show(string label, object value)
        {
            var list = value as IEnumerable;
            Console.WriteLine(label + ": " + (value is string || list == null ? value ?? "null" : "[" + string.Join(", ", list.Cast<object>()) + "]"));
        }

        /// <summary>The file's lines that the filter keeps, else those after the header, at most 12.</summary>
        private static void ShowFile(string file, Func<string, bool> filter = null)
        {
            Console.WriteLine("  " + Path.GetFileName(file) + (File.Exists(file) ? ":" : " is missing"));
            if (!File.Exists(file)) return;
            var lines = File.ReadLines(file).SkipWhile(l => filter == null && l != "DATA;" && File.ReadLines(file).Contains("DATA;")).Where(filter ?? (l => true)).ToList();
            foreach (var line in lines.Take(12)) Console.WriteLine("    " + line);
            if (lines.Count > 12) Console.WriteLine("    ...");
        }

        /// <summary>The library runs the SketchUp converter from the XSBIN folder; the stand-in program is copied there.</summary>
        private static void SetUpSketchUpConverter()
        {
            var xsbin = Environment.GetEnvironmentVariable("XSBIN");
            if (xsbin == null)
            {
                xsbin = Path.Combine(Path.GetTempPath(), "InsertExportReferenceModelsExample-xsbin");
                Environment.SetEnvironmentVariable("XSBIN", xsbin);
            }
            var folder = Directory.CreateDirectory(Path.Combine(xsbin, "applications", "tekla", "Model", "ExportToRevit", "ExportToSketchUp", "Needed", "ExportToSketchUp"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExportSketchUp.exe"), Path.Combine(folder.FullName, "ExportSketchUp.exe"), true);
        }
    }
}
