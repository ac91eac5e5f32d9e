// Stand-in for the CAD host's Tekla.Structures.Model.Component: inserting one of the export components runs it at
// once and writes its file (see Exporters): the IFC export plugin "ExportIFC" (OutputFile, CreateAll, Format), the
// DWG export 440000004 (outfile, includedobjects 0 = all / 1 = selected), the DGN export 440000003 (filename,
// includedobjects) and the SDNF export 1000007 (file; the selection, or all parts when nothing is selected).
// Any other component is not in the catalog and is not inserted.
using System.Collections.Generic;

namespace Tekla.Structures.Model
{
    public class Component
    {
        private readonly ComponentInput input;
        private readonly Dictionary<string, object> attributes = new Dictionary<string, object>();

        public Component(ComponentInput input) { this.input = input; }

        public string Name { get; set; } = string.Empty;

        public int Number { get; set; }

        public bool SetAttribute(string name, int value) => Set(name, value);

        public bool SetAttribute(string name, double value) => Set(name, value);

        public bool SetAttribute(string name, string value) => Set(name, value);

        public bool GetAttribute(string name, ref int value)
        {
            if (!attributes.TryGetValue(name, out var stored) || !(stored is int number)) return false;
            value = number;
            return true;
        }

        public bool Insert()
        {
            var model = ModelState.Current;
            if (!model.IsOpen || input == null || input.Points.Count == 0) return false;
            if (Name == "ExportIFC")
            {
                return Exporters.WriteIfc(Get("OutputFile", string.Empty), Get("Format", 0), model.Parts(Get("CreateAll", 0) == 1));
            }
            switch (Number)
            {
                case 440000004:
                    var outfile = Get("outfile", string.Empty);
                    if (!Exporters.FileName(outfile).Contains(".")) outfile += ".dwg";
                    return Exporters.WriteList(outfile, "DWG 3D", model.Parts(Get("includedobjects", 1) == 0));
                case 440000003:
                    return Exporters.WriteList(Get("filename", string.Empty), "DGN 3D", model.Parts(Get("includedobjects", 1) == 0));
                case 1000007:
                    return Exporters.WriteList(Get("file", string.Empty), "SDNF", model.Parts(model.Selected().Count == 0));
            }
            return false;
        }

        private bool Set(string name, object value)
        {
            attributes[name] = value;
            return true;
        }

        private T Get<T>(string name, T fallback) => attributes.TryGetValue(name, out var value) && value is T typed ? typed : fallback;
    }
}
