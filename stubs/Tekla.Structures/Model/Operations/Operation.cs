// Stand-in for the CAD host's Tekla.Structures.Model.Operations.Operation: reports from a template (see Exporters)
// and showing a report, which here prints it to the console; the message bar and running macros.
using System;
using System.Collections.Generic;
using System.IO;

namespace Tekla.Structures.Model.Operations
{
    public static class Operation
    {
        public static bool CreateReportFromAll(string templateName, string fileName, string title1, string title2, string title3)
        {
            var model = ModelState.Current;
            return model.IsOpen && Exporters.WriteReport(model, templateName, fileName, model.Parts(true));
        }

        public static bool CreateReportFromSelected(string templateName, string fileName, string title1, string title2, string title3)
        {
            var model = ModelState.Current;
            return model.IsOpen && Exporters.WriteReport(model, templateName, fileName, model.Selected());
        }

        /// <summary>The text on the host's message bar.</summary>
        public static string Prompt { get; private set; } = string.Empty;

        public static void DisplayPrompt(string message) => Prompt = message ?? string.Empty;

        /// <summary>Macros run to their end inside RunMacro, so none is running between calls.</summary>
        public static bool IsMacroRunning() => false;

        /// <summary>The text of each macro run, in the order they ran.</summary>
        public static List<string> RanMacros { get; } = new List<string>();

        /// <summary>
        /// Runs a macro file given relative to the "modeling" folder of the first XS_MACRO_DIRECTORY folder; the stand-in
        /// has no script engine, so running it is reading it into RanMacros. False when the file is missing.
        /// </summary>
        public static bool RunMacro(string fileName)
        {
            var folders = string.Empty;
            TeklaStructuresSettings.GetAdvancedOption("XS_MACRO_DIRECTORY", ref folders);
            var folder = folders.Split(';')[0];
            var file = Path.Combine(folder, "modeling", fileName);
            if (folder.Length == 0 || !File.Exists(file)) return false;
            RanMacros.Add(File.ReadAllText(file));
            return true;
        }

        public static bool DisplayReport(string reportFileName)
        {
            if (!File.Exists(reportFileName)) return false;
            Console.WriteLine(File.ReadAllText(reportFileName));
            return true;
        }
    }
}
