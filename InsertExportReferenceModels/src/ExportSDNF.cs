using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Tekla.Structures;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Point = Tekla.Structures.Geometry3d.Point;

namespace InsertExportReferenceModels
{
    /// <summary>
    /// Writes one SDNF (.lis) file per dictionary key by inserting the SDNF export component into
    /// the model.
    /// </summary>
    internal class ExportSDNF
    {
        /// <summary>
        /// The component writes files with this extension, so key names are compared against it and
        /// have it stripped.
        /// </summary>
        private const string Extension = ".lis";
        private readonly Tools tools = new Tools();
        /// <summary>
        /// Method Creates an SDNF File
        /// </summary>
        /// <param name="folder">Export Folder</param>
        /// <param name="dictionaryNameListOfObjects">Name/Object dictionary</param>
        /// <param name="keepExsting">True if old files shouldn't be deleted</param>
        /// <returns>List of errors</returns>
        internal List<string> CreateSDNFFiles(string folder, Dictionary<string, List<Identifier>> dictionaryNameListOfObjects, bool keepExsting)
        {
            if (folder == null)
            {
                return null;
            }
            List<string> exportErrorList = new List<string>();
            // Files are written under a Tekla folder at the root of the current drive, in a folder
            // named with a full Guid, then moved into the target folder.
            string modelPath = "\\Tekla\\" + Guid.NewGuid().ToString();
            try
            {
                Directory.CreateDirectory(modelPath);
            }
            catch (Exception)
            {
                return null;
            }
            foreach (string keyString in dictionaryNameListOfObjects.Keys)
            {
                bool exported;
                string nameString = keyString;
                // A trailing ".lis" is stripped because CreateSDNFFile appends it again, so
                // "frame.lis" and "frame" both produce "frame.lis". Only the trailing one is removed.
                if (nameString != null && nameString.EndsWith(Extension))
                {
                    nameString = nameString.Remove(nameString.Length - Extension.Length);
                }
                string outputFile = modelPath + "\\" + nameString;
                // This check runs after stripping, so a key of just ".lis" also aborts the whole
                // run with null, after removing the working folder.
                if (String.IsNullOrEmpty(nameString))
                {
                    tools.RemoveFolder(modelPath);
                    return null;
                }
                dictionaryNameListOfObjects.TryGetValue(keyString, out List<Identifier> model);
                // A null list exports the whole model. An empty list exports with all set to false
                // and without changing the selection, so it uses whatever is already selected.
                if (model == null)
                {
                    exported = CreateSDNFFile(outputFile, true);
                }
                else if (model.Count == 0)
                {
                    exported = CreateSDNFFile(outputFile, false);
                }
                else
                {
                    string instanceGuid = String.Empty;
                    tools.UnselectObjects();
                    // When selection fails, the name is added to the error list and skipped.
                    if (!tools.SelectObjects(model, String.Empty, ref instanceGuid))
                    {
                        exportErrorList.Add(nameString);
                        continue;
                    }
                    exported = CreateSDNFFile(outputFile, false);
                    tools.UnselectObjects();
                }
                if (!exported)
                {
                    exportErrorList.Add(nameString);
                }
            }
            exportErrorList = tools.MoveFiles(modelPath, folder, keepExsting, exportErrorList);
            tools.RemoveFolder(modelPath);
            return exportErrorList;
        }
        /// <summary>
        /// Method Create sdnf file by instantiating an SDNF Export Component
        /// </summary>
        /// <param name="outputFile">File where SDNF Should be saved</param>
        /// <param name="all">True if all objects should be exported, false if just selected ones</param>
        /// <returns>True if succussed</returns>
        private bool CreateSDNFFile(string outputFile, bool all)
        {
            // outputFile arrives without an extension; the file existence check below uses this
            // full name.
            outputFile = outputFile + Extension;
            // The component exports the current selection, or the whole model when nothing is
            // selected, so all clears the selection first.
            if (all)
            {
                tools.UnselectObjects();
            }

            ComponentInput input = new ComponentInput();
            // The component needs one input point; the model origin is used here.
            input.AddOneInputPosition(new Point(0, 0, 0));
            Component component = new Component(input)
            {
                Name = "Tekla Structures SDNF export",
                Number = 1000007
            };
            //xml_structure_name = 
            component.SetAttribute("xml_structure_name", "");
            //xml_structure_id 
            component.SetAttribute("xml_structure_id", 1);
            //xml_units
            component.SetAttribute("xml_units", 0);
            //origin_z
            component.SetAttribute("origin_z", 0.000000);
            //origin_y
            component.SetAttribute("origin_y", 0.000000);
            //origin_x
            component.SetAttribute("origin_x", 0.000000);
            //type
            component.SetAttribute("type", 4);
            // This is the full path including ".lis", and it is the same path polled below.
            component.SetAttribute("file", outputFile);
            component.SetAttribute("prof_conv_file", "");
            component.SetAttribute("mat_conv_file", "");
            component.SetAttribute("twinprof_conv_file", "");
            //design_code 
            component.SetAttribute("design_code", "");
            //issue_code 
            component.SetAttribute("issue_code", "");
            //revision_number 
            component.SetAttribute("revision_number", 0);
            //project_id 
            component.SetAttribute("project_id", "");
            //structure_id 
            component.SetAttribute("structure_id", "");
            //client 
            component.SetAttribute("client", "");
            //engineering_firm 
            component.SetAttribute("engineering_firm", "");
            //pdms_phase_offset 
            component.SetAttribute("pdms_phase_offset", 0);
            //consider_offsets 
            component.SetAttribute("consider_offsets", 1);
            //pos_number_type 
            component.SetAttribute("pos_number_type", 2);
            //include_cuts 
            component.SetAttribute("include_cuts", 1);
            //sdnf_version_number 
            component.SetAttribute("sdnf_version_number", 1);
            //export_cut_parts 
            component.SetAttribute("export_cut_parts", 1);
            //units 
            component.SetAttribute("units", 0);

            // When Insert fails, the method returns without waiting for a file.
            if (!component.Insert())
            {
                return false;
            }
            // The file may appear only after Insert returns, so it is polled up to 10 times at 1 s
            // intervals, about 10 s in all, before reporting failure.
            for (int i = 0; i < 10; i++)
            {
                if (File.Exists(outputFile))
                {
                    return true;
                }
                Thread.Sleep(1000);
            }
            return false;
        }
    }
}
