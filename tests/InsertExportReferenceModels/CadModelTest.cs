using System;
using System.Collections.Generic;
using System.IO;
using Tekla.Structures;
using Tekla.Structures.Model;
using Xunit;
using Api = InsertExportReferenceModels.InsertExportReferenceModels;

namespace Tests.InsertExportReferenceModels
{
    /// <summary>Tests that share the CAD stand-in's open model, named by MODEL_FOLDER, run one at a time.</summary>
    [CollectionDefinition("CAD model", DisableParallelization = true)]
    public class CadModelCollection { }

    /// <summary>Each test gets a new model folder (so a new, empty model), an export folder and an XSBIN folder
    /// holding the SketchUp converter where the library looks for it.</summary>
    [Collection("CAD model")]
    public abstract class CadModelTest : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own root, so files never carry over between tests.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "cadmodel-" + Guid.NewGuid().ToString("N"));
        protected readonly string ModelFolder;
        protected readonly string ExportFolder;
        protected readonly Api Api = new Api();

        protected CadModelTest()
        {
            ModelFolder = Directory.CreateDirectory(Path.Combine(root, "model")).FullName;
            // Not created here; tests that write into it before exporting must create it
            // themselves.
            ExportFolder = Path.Combine(root, "export");
            var converter = Directory.CreateDirectory(Path.Combine(root, "xsbin", "applications", "tekla", "Model", "ExportToRevit", "ExportToSketchUp", "Needed", "ExportToSketchUp"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExportSketchUp.exe"), Path.Combine(converter.FullName, "ExportSketchUp.exe"));
            Environment.SetEnvironmentVariable("MODEL_FOLDER", ModelFolder);
            Environment.SetEnvironmentVariable("XSBIN", Path.Combine(root, "xsbin"));
            // These are cleared so filter lookups see only the folders a test sets. The
            // environment is process-wide, which is why the collection runs its tests one at a
            // time.
            foreach (var option in new[] { "XS_PROJECT", "XS_FIRM", "XS_SYSTEM" }) Environment.SetEnvironmentVariable(option, null);
        }

        protected static Beam AddBeam(string name, string profile = "HEA200", string material = "S235")
        {
            var beam = new Beam { Name = name, Profile = { ProfileString = profile }, Material = { MaterialString = material } };
            Assert.True(beam.Insert());
            return beam;
        }

        protected static Dictionary<string, List<Identifier>> Content(string name, params Beam[] beams) =>
            new Dictionary<string, List<Identifier>> { { name, beams.Length == 0 ? null : new List<Identifier>(Array.ConvertAll(beams, b => b.Identifier)) } };

        protected string Exported(string file) => File.ReadAllText(Path.Combine(ExportFolder, file));

        public void Dispose()
        {
            // Cleared so no model is open once the test ends; the next constructor sets it again.
            Environment.SetEnvironmentVariable("MODEL_FOLDER", null);
            // Only IOException is ignored, for example when a file is still held open; other
            // errors still fail the test.
            try { Directory.Delete(root, true); } catch (IOException) { }
        }
    }
}
