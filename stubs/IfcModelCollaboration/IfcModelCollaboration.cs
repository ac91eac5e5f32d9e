// Stand-in for the IFC export settings library's IfcModelCollaboration: each named export keeps its settings as
// XML in "<model>\ExportToSoftware\<target program>\<name>\ExportToSoftware.ail"; a "Guids.txt" there (one GUID a
// line) lists the objects that the export keeps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace IfcModelCollaboration
{
    public class IfcModelCollaboration
    {
        private const string SettingsFile = "ExportToSoftware.ail";
        private const string GuidsFile = "Guids.txt";
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(ExportVersionData));

        /// <summary>The stored exports for the target program.</summary>
        public IEnumerable<ExportVersionData> GetIfcExportInformation(SoftwareOptions from, SoftwareOptions to, string modelPath, out ExportData exportData)
        {
            exportData = new ExportData { InstanceFolder = ExportsFolder(modelPath, to) };
            var exports = new List<ExportVersionData>();
            if (!Directory.Exists(exportData.InstanceFolder)) return exports;
            foreach (var file in Directory.GetDirectories(exportData.InstanceFolder).Select(d => Path.Combine(d, SettingsFile)).Where(File.Exists))
            {
                try
                {
                    using (var stream = File.OpenRead(file)) exports.Add((ExportVersionData)Serializer.Deserialize(stream));
                }
                catch (InvalidOperationException)
                {
                }
            }
            return exports;
        }

        /// <summary>Makes the export's folder in the model folder; false without a model folder or a name.</summary>
        public bool ExportToSoftwareFolders(SoftwareOptions from, SoftwareOptions to, string modelPath, ExportVersionData exportVersionData, ref ExportData exportData)
        {
            if (exportVersionData == null || string.IsNullOrEmpty(exportVersionData.Name) || !Directory.Exists(modelPath)) return false;
            try
            {
                var folder = Path.Combine(ExportsFolder(modelPath, to), exportVersionData.Name);
                Directory.CreateDirectory(folder);
                exportData = new ExportData { InstanceFolder = folder, Name = exportVersionData.Name };
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool ExportToSoftwareStoreSettings(ExportVersionData exportVersionData, ref ExportData exportData)
        {
            if (exportVersionData == null || exportData?.InstanceFolder == null || !Directory.Exists(exportData.InstanceFolder)) return false;
            using (var stream = File.Create(Path.Combine(exportData.InstanceFolder, SettingsFile)))
            {
                Serializer.Serialize(stream, exportVersionData);
            }
            return true;
        }

        public bool CreateTempExportFolder(ref string tempExportFolderPath)
        {
            try
            {
                var folder = Path.Combine(Path.GetTempPath(), "IfcExport", Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                tempExportFolderPath = folder;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Deletes the stored export; false when there is none.</summary>
        public bool RemoveExportInstance(string modelPath, SoftwareOptions softwareOptions, string name)
        {
            var folder = Path.Combine(ExportsFolder(modelPath, softwareOptions), name);
            if (!Directory.Exists(folder)) return false;
            Directory.Delete(folder, true);
            return true;
        }

        /// <summary>The GUIDs the export keeps, each mapped to the export's name; false when it lists none.</summary>
        public bool GetGuids(ExportData exportData, out Dictionary<string, string> resultDictionary, out List<string> guids)
        {
            resultDictionary = new Dictionary<string, string>();
            guids = new List<string>();
            var file = exportData?.InstanceFolder == null ? null : Path.Combine(exportData.InstanceFolder, GuidsFile);
            if (file == null || !File.Exists(file)) return false;
            foreach (var guid in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0).Distinct())
            {
                resultDictionary.Add(guid, exportData.Name);
                guids.Add(guid);
            }
            return guids.Count > 0;
        }

        private static string ExportsFolder(string modelPath, SoftwareOptions to) => Path.Combine(modelPath ?? string.Empty, "ExportToSoftware", to.ToString());
    }
}
