// Stand-in for the CAD program's exporters and report generator. They write plain files that name the exported
// parts: IFC as an ISO 10303-21 text (a root IFCLOCALPLACEMENT, then per part a placement, the element and its
// IFCMATERIAL) with a "<file>.log" beside it, ifcXML as XML, the zipped IFC formats as a zip of those, DWG, DGN and
// SDNF as a title line then one tab-separated line per part (GUID, type, name, profile, material).
// A part without a profile has no geometry: IFC leaves it out and lists it under "* Errors:" in the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Tekla.Structures.Model
{
    internal static class Exporters
    {
        internal static bool WriteIfc(string file, int format, List<ModelObject> parts)
        {
            var exported = parts.Where(p => Describe(p)[3].Length > 0).ToList();
            var xml = format == 1 || format == 3;
            var content = xml ? IfcXml(exported) : IfcStep(file, exported);
            var log = new StringBuilder("IFC export " + FileName(file) + Environment.NewLine);
            log.AppendLine("Exported objects: " + exported.Count);
            var failed = parts.Except(exported).ToList();
            if (failed.Count > 0)
            {
                log.AppendLine("* Errors: " + failed.Count);
                failed.ForEach(p => log.AppendLine("GUID:ID" + p.Identifier.GUID + " " + Describe(p)[2] + ": no profile"));
            }
            return Write(file, stream =>
            {
                if (format < 2)
                {
                    Encode(stream, content);
                    return;
                }
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
                using (var entry = zip.CreateEntry(Path.GetFileNameWithoutExtension(FileName(file)) + (xml ? ".ifcXML" : ".ifc")).Open())
                {
                    Encode(entry, content);
                }
            }) && Write(Path.ChangeExtension(file, ".log"), stream => Encode(stream, log.ToString()));
        }

        internal static bool WriteList(string file, string title, List<ModelObject> parts)
        {
            var lines = new[] { title }.Concat(parts.Select(p => string.Join("\t", Describe(p))));
            return Write(file, stream => Encode(stream, string.Join(Environment.NewLine, lines) + Environment.NewLine));
        }

        /// <summary>Template lines holding %GUID%, %ID%, %TYPE%, %NAME%, %PROFILE% or %MATERIAL% are written once per
        /// object, the others once.</summary>
        internal static bool WriteReport(ModelState model, string template, string file, List<ModelObject> objects)
        {
            var templateFile = model.FindFile(template + ".rpt");
            if (templateFile == null) return false;
            var report = new StringBuilder();
            foreach (var line in File.ReadAllLines(templateFile))
            {
                if (!line.Contains("%"))
                {
                    report.AppendLine(line);
                    continue;
                }
                foreach (var o in objects)
                {
                    var d = Describe(o);
                    report.AppendLine(line.Replace("%GUID%", d[0]).Replace("%TYPE%", d[1]).Replace("%NAME%", d[2])
                        .Replace("%PROFILE%", d[3]).Replace("%MATERIAL%", d[4]).Replace("%ID%", o.Identifier.ID.ToString(CultureInfo.InvariantCulture)));
                }
            }
            return Write(Path.Combine(model.ModelPath, file), stream => Encode(stream, report.ToString()));
        }

        private static string IfcStep(string file, List<ModelObject> parts)
        {
            var s = new StringBuilder();
            s.AppendLine("ISO-10303-21;").AppendLine("HEADER;");
            s.AppendLine("FILE_DESCRIPTION(('ViewDefinition [CoordinationView_V2.0]'),'2;1');");
            s.AppendLine("FILE_NAME(" + Text(FileName(file)) + "," + Text(DateTime.Now.ToString("s", CultureInfo.InvariantCulture)) + ",(''),(''),'','','');");
            s.AppendLine("FILE_SCHEMA(('IFC2X3'));").AppendLine("ENDSEC;").AppendLine("DATA;");
            s.AppendLine("#1= IFCPROJECT(" + Text(Guid.NewGuid().ToString()) + ",$,'Project',$,$,$,$,$,$);");
            s.AppendLine("#2= IFCCARTESIANPOINT((0.,0.,0.));");
            s.AppendLine("#3= IFCAXIS2PLACEMENT3D(#2,$,$);");
            s.AppendLine("#4= IFCLOCALPLACEMENT($,#3);");
            var n = 5;
            foreach (var part in parts)
            {
                var d = Describe(part);
                s.AppendLine("#" + n + "= IFCLOCALPLACEMENT(#4,#3);");
                s.AppendLine("#" + (n + 1) + "= IFC" + d[1] + "(" + Text(d[0]) + ",$," + Text(d[2]) + ",$," + Text(d[3]) + ",#" + n + ",$," + Text(part.Identifier.ID.ToString(CultureInfo.InvariantCulture)) + ");");
                s.AppendLine("#" + (n + 2) + "= IFCMATERIAL(" + Text(d[4]) + ");");
                s.AppendLine("#" + (n + 3) + "= IFCRELASSOCIATESMATERIAL(" + Text(Guid.NewGuid().ToString()) + ",$,$,$,(#" + (n + 1) + "),#" + (n + 2) + ");");
                n += 4;
            }
            return s.AppendLine("ENDSEC;").AppendLine("END-ISO-10303-21;").ToString();
        }

        private static string IfcXml(List<ModelObject> parts) =>
            new XDocument(new XElement("ifcXML", parts.Select(p => Describe(p)).Select(d => new XElement("Ifc" + d[1],
                new XAttribute("GlobalId", d[0]), new XAttribute("Name", d[2]), new XAttribute("ObjectType", d[3]), new XAttribute("Material", d[4]))))).ToString();

        /// <summary>GUID, type, name, profile, material.</summary>
        private static string[] Describe(ModelObject modelObject)
        {
            var beam = modelObject as Beam;
            return new[] { modelObject.Identifier.GUID.ToString(), modelObject.ObjectType.ToString(),
                beam?.Name ?? string.Empty, beam?.Profile.ProfileString ?? string.Empty, beam?.Material.MaterialString ?? string.Empty };
        }

        /// <summary>The name after the last separator of either kind, as the callers build paths with backslashes.</summary>
        internal static string FileName(string file) => file.Substring(file.LastIndexOfAny(new[] { '\\', '/' }) + 1);

        private static string Text(string value) => "'" + value.Replace("'", "''") + "'";

        private static void Encode(Stream stream, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>False when the file cannot be written, e.g. when its folder does not exist.</summary>
        private static bool Write(string file, Action<Stream> write)
        {
            try
            {
                using (var stream = new FileStream(file, FileMode.Create))
                {
                    write(stream);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
