/*
 * Exports the model once for each key of the name dictionary into a fresh temporary folder. The
 * content option decides which objects are selected, and the format decides which exporter runs.
 * The files are then handed to Tools.MoveFiles for the target folder, and the temporary folder is
 * removed. Selection state is shared with the Tekla model through Tools, so each branch clears or
 * sets the selection right before its exporter runs. Setup failures and an empty key return null,
 * mostly with a reason appended to errorInfo; otherwise the result lists the names that did not
 * export.
 */
using ConversionTool;
using IfcModelCollaboration;
using System;
using System.Collections.Generic;
using System.IO;
using Tekla.Structures;
using Tekla.Structures.Model;

namespace InsertExportReferenceModels
{
    public class ExportModels
    {
        /// <summary>
        /// Output formats; dwgAndSkp writes both a .dwg and a .skp file from the same base name.
        /// </summary>
        public enum ModelFormat { dgn, dwg, ifc, skp, dwgAndSkp }

        public enum SkpAttributes { ReverceFaces, Parts, PourObjects, ReinforcingBars, Bolts, SurfaceTreatments, Welds, EdgeLines }
        /// <summary>
        /// Helper through which every selection change, file move and folder removal in
        /// CreateModels goes.
        /// </summary>
        private readonly Tools tools = new Tools();

        /// <summary>
        /// Method Creates the model files that are wanted
        /// </summary>
        /// <param name="modelFormat">Format of the model file</param>
        /// <param name="folder">Folder where model file should be saved</param>
        /// <param name="exportContent">Content that should be exported</param>
        /// <param name="dictionaryNameListOfObjects">Names and Objects, if must</param>
        /// <param name="keepExsting">True if old files shouldn't be deleted</param>
        /// <param name="standardFile">Standard File where material definitions are</param>
        /// <param name="attributes">Extra attributes that might be wanted to include to ifc</param>
        /// <param name="filter">Filter that is wanter to be used</param>
        /// <param name="instanceGuid">Instance Guid, used just in case of reading filter file</param>
        /// <param name="errorInfo">Possible errors as outputs</param>
        /// <returns>Nothing if all went well, otherwise generated errors will be return as list</returns>
        internal List<string> CreateModels(ModelFormat modelFormat, string folder, ExportContentOptions exportContent, Dictionary<string, List<Identifier>> dictionaryNameListOfObjects, bool keepExsting, string standardFile, Dictionary<string, string> attributes, string filter, ref string instanceGuid, bool drv, out string extension, ref string errorInfo)
        {
            List<string> exportErrorList = new List<string>();
            extension = String.Empty;
            // Working root under the system temp folder; each run works in its own short-named
            // subfolder below it.
            string modelPath = Path.GetTempPath() + "\\xTo\\";
            if (!Directory.Exists(modelPath))
            {
                try
                {
                    Directory.CreateDirectory(modelPath);
                }
                catch (Exception)
                {
                    errorInfo = errorInfo + modelPath + " creation failed" + Environment.NewLine;
                    return null;
                }
            }
            else
            {
                // Leftover subfolders from earlier runs are deleted first; if any cannot be
                // deleted, the method returns null without appending anything to errorInfo.
                DirectoryInfo dirInfo = new DirectoryInfo(modelPath);
                foreach (var dir in dirInfo.EnumerateDirectories())
                {
                    try
                    {
                        Directory.Delete(dir.FullName, true);
                    }
                    catch (Exception) { return null; }
                }
            }
            // Remove(3) keeps only the first three characters of a new Guid as the subfolder name,
            // e.g. a Guid starting "3f2" gives ...\xTo\3f2.
            modelPath = modelPath + Guid.NewGuid().ToString().Remove(3);
            try
            {
                Directory.CreateDirectory(modelPath);
            }
            catch (Exception)
            {
                errorInfo = errorInfo + modelPath + " creation failed" + Environment.NewLine;
                return null;
            }
            ReportHandler rh = new ReportHandler();

            // Each key produces one export. The loop goes on past a failed selection, but an empty
            // key ends the whole run with null, before the moving and folder removal at the end.
            foreach (string nameString in dictionaryNameListOfObjects.Keys)
            {
                bool exported = false;
                if (String.IsNullOrEmpty(nameString))
                {
                    errorInfo = errorInfo + "Name of export missing" + Environment.NewLine;
                    return null;
                }
                // Non-IFC exporters write to the key's own name. The IFC exporter writes to the
                // fixed base name 1 and reports the extension it used, and that file is renamed
                // after the branches.
                string outputFile = modelPath + "\\" + nameString;
                string outputFileIfcExport = modelPath + "\\1";
                // model stays null when the key maps to null: the last branch then takes the
                // current selection.
                dictionaryNameListOfObjects.TryGetValue(nameString, out List<Identifier> model);
                // Whole-model export: the selection is cleared and each exporter is called with
                // true.
                if (exportContent == ExportContentOptions.AllObjects)
                {
                    tools.UnselectObjects();
                    if (modelFormat == ModelFormat.ifc)
                    {
                        ExportIfc exporter = new ExportIfc();
                        // The IFC exporter sets extension itself through its out parameter, unlike
                        // the other formats, which set it here.
                        exported = exporter.CreateIfcFile(outputFileIfcExport, true, attributes, standardFile, out extension, ref errorInfo);
                    }
                    else if (modelFormat == ModelFormat.dwg)
                    {
                        ExportDwg exporter = new ExportDwg();
                        exported = exporter.CreateDwgFile(outputFile, true);
                        extension = ".dwg";
                    }
                    else if (modelFormat == ModelFormat.dgn)
                    {
                        ExportDgn exporter = new ExportDgn();
                        exported = exporter.CreateDgnFile(outputFile, true);
                        extension = ".dgn";
                    }
                    else if (modelFormat == ModelFormat.skp)
                    {
                        ExportSkp exporter = new ExportSkp();
                        exported = exporter.CreateSkpFile(outputFile, true, attributes);
                        extension = ".skp";
                    }
                    else if (modelFormat == ModelFormat.dwgAndSkp)
                    {
                        // Both files share outputFile; exported stays true only if both exporters
                        // succeed, and extension reports only .skp.
                        ExportDwg dwgExporter = new ExportDwg();
                        exported = dwgExporter.CreateDwgFile(outputFile, true);
                        ExportSkp skpExporter = new ExportSkp();
                        exported &= skpExporter.CreateSkpFile(outputFile, true, attributes);
                        extension = ".skp";
                    }
                }
                else if (exportContent == ExportContentOptions.AllObjectsExceptFromSelected)
                {
                    // model is passed by ref to AddSelected while the selection still exists. Then
                    // the selection is cleared and rebuilt from model with an empty filter, and
                    // the exporters get false so they act on that selection.
                    tools.AddSelected(ref model);
                    tools.UnselectObjects();
                    if (!tools.SelectObjects(model, String.Empty, ref instanceGuid))
                    {
                        // A failed selection is noted in errorInfo and skipped with continue, so
                        // the name never reaches exportErrorList and no drv report is made for it.
                        errorInfo = errorInfo + nameString + " nothing selected" + Environment.NewLine;
                        continue;
                    }
                    if (modelFormat == ModelFormat.ifc)
                    {
                        ExportIfc exporter = new ExportIfc();
                        exported = exporter.CreateIfcFile(outputFileIfcExport, false, attributes, standardFile, out extension, ref errorInfo);
                    }
                    else if (modelFormat == ModelFormat.dwg)
                    {
                        ExportDwg exporter = new ExportDwg();
                        exported = exporter.CreateDwgFile(outputFile, false);
                        extension = ".dwg";
                    }
                    else if (modelFormat == ModelFormat.dgn)
                    {
                        ExportDgn exporter = new ExportDgn();
                        exported = exporter.CreateDgnFile(outputFile, false);
                        extension = ".dgn";
                    }
                    else if (modelFormat == ModelFormat.skp)
                    {
                        ExportSkp exporter = new ExportSkp();
                        exported = exporter.CreateSkpFile(outputFile, false, attributes);
                        extension = ".skp";
                    }
                    else if (modelFormat == ModelFormat.dwgAndSkp)
                    {
                        ExportDwg dwgExporter = new ExportDwg();
                        exported = dwgExporter.CreateDwgFile(outputFile, false);
                        ExportSkp skpExporter = new ExportSkp();
                        exported &= skpExporter.CreateSkpFile(outputFile, false, attributes);
                        extension = ".skp";
                    }
                }
                else
                {
                    // The filter is used only in this branch; the branch above selects with an
                    // empty filter. A null list stands for the current selection (Selected content).
                    if (model == null)
                    {
                        model = new List<Identifier>();
                        tools.AddSelected(ref model);
                    }
                    // Clearing before SelectObjects makes the selection hold only what model and
                    // filter give.
                    tools.UnselectObjects();
                    if (!tools.SelectObjects(model, filter, ref instanceGuid))
                    {
                        // As in the branch above, a failed selection skips the name without adding
                        // it to exportErrorList.
                        errorInfo = errorInfo + nameString + " nothing selected: Filter: " + filter + Environment.NewLine;
                        continue;
                    }
                    if (modelFormat == ModelFormat.ifc)
                    {
                        ExportIfc exporter = new ExportIfc();
                        exported = exporter.CreateIfcFile(outputFileIfcExport, false, attributes, standardFile, out extension, ref errorInfo);
                    }
                    else if (modelFormat == ModelFormat.dwg)
                    {
                        ExportDwg exporter = new ExportDwg();
                        exported = exporter.CreateDwgFile(outputFile, false);
                        extension = ".dwg";
                    }
                    else if (modelFormat == ModelFormat.dgn)
                    {
                        ExportDgn exporter = new ExportDgn();
                        exported = exporter.CreateDgnFile(outputFile, false);
                        extension = ".dgn";
                    }
                    else if (modelFormat == ModelFormat.skp)
                    {
                        ExportSkp exporter = new ExportSkp();
                        exported = exporter.CreateSkpFile(outputFile, false, attributes);
                        extension = ".skp";
                    }
                    else if (modelFormat == ModelFormat.dwgAndSkp)
                    {
                        ExportDwg dwgExporter = new ExportDwg();
                        exported = dwgExporter.CreateDwgFile(outputFile, false);
                        ExportSkp skpExporter = new ExportSkp();
                        exported &= skpExporter.CreateSkpFile(outputFile, false, attributes);
                        extension = ".skp";
                    }
                    // Only this branch clears the selection again after exporting.
                    tools.UnselectObjects();
                }

                // extension is the one the IFC export wrote, so "1.ifc" (or "1.ifcXML", "1.ifcZIP")
                // is renamed to "<name>.ifc" (or .ifcXML, .ifcZIP).
                if (modelFormat == ModelFormat.ifc && exported && File.Exists(outputFileIfcExport + extension))
                {
                    // The copy is made before the delete, so a failed delete, whose error is
                    // ignored, still leaves the named file in place.
                    File.Copy(outputFileIfcExport + extension, outputFile + extension);
                    try
                    {
                        File.Delete(outputFileIfcExport + extension);
                    }
                    catch (Exception) { }
                    if (File.Exists(outputFileIfcExport + ".log"))
                    {
                        // Remove drops the trailing 1 from the base path, so ...\3f2\1.log becomes
                        // ...\3f2\frame.log for the key frame.
                        File.Copy(outputFileIfcExport + ".log", outputFileIfcExport.Remove(outputFileIfcExport.Length - 1) + nameString + ".log");
                    }
                    try
                    {
                        File.Delete(outputFileIfcExport + ".log");
                    }
                    catch (Exception) { }
                }
                // The drv report runs for every name that reached this point, exported or not, and
                // uses the path without an extension.
                if (drv)
                {
                    rh.CreateDrvReport(true, outputFile);
                }
                // Only names whose exporter returned false are collected here.
                if (!exported)
                {
                    exportErrorList.Add(nameString);
                }
            }
            // MoveFiles receives the failures so far and returns the list that is finally
            // returned; keepExsting is passed through to it.
            exportErrorList = tools.MoveFiles(modelPath, folder, keepExsting, exportErrorList);
            // The temporary subfolder is removed after its files have been moved.
            tools.RemoveFolder(modelPath);
            return exportErrorList;
        }
    }
}
