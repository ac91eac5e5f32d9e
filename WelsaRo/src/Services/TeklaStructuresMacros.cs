/*
 * Writes small Tekla Structures macro scripts as C# source files and runs them through the Tekla
 * Open API. The files go in a subfolder of the first configured macro directory. RunMacro waits
 * for any running macro to finish, then reuses or writes a script named after the Macro value and
 * passes its file name to TryRunMacro; scripts that carry a parameter are deleted afterwards.
 * CreateMacro builds the script text, picking the dialog actions from the enum value and placing
 * the parameter inside an escaped string literal. TryRunMacro checks the file through
 * MacroFileExists, waits again, starts the macro and blocks until it ends.
 */
using System;
using System.IO;
using System.Threading;

using System.Diagnostics;
using Tekla.Structures.Model.Operations;
using Tekla.Structures;

namespace WelsaRo.Services
{
    public class TeklaStructuresMacros
    { 
        /// <summary>
        /// Limit for the polling loops: the counter must pass 50, so a wait gives up after 51
        /// sleeps of 50 ms, about 2.55 seconds.
        /// </summary>
        private const int MaxWaitCycles = 50;
        private const int ThreadSleepTime = 50;
        /// <summary>
        /// RunMacro, TryRunMacro and MacroFileExists each build their paths from this constant, so
        /// the folder that is written and the folder that is run stay the same.
        /// </summary>
        private  const string MacroSubFolder = "CommentToolScripts";
        /// <summary>
        /// Prefix for generated scripts, so Macro.TakeSnapshot is written as
        /// "_tmp_TakeSnapshot.cs".
        /// </summary>
        private const string MacroTemp = "_tmp_";
        /// <summary>
        /// When true, RunMacro returns true after waiting and never writes or runs a script.
        /// </summary>
        public static bool UseMacroBuilder = false;

        /// <summary>
        /// Each member's ToString() becomes part of the script file name, so renaming a member
        /// changes which existing file can be reused.
        /// </summary>
        public enum Macro
        {
            TakeSnapshot,
            TakeSnapshotDrawing,
            ViewProjectionOrthogonal,
            ViewProjectionPerspective,
            SetCurrentView
        }
        /// <summary>
        /// Returns true only when a script was ready, Operation.RunMacro reported success and the
        /// run finished. It returns false when another macro runs past the wait limit, the script
        /// cannot be written, the file is not found or the run fails.
        /// </summary>
        public static bool RunMacro(Macro macro, string parameter = null)
        {
            var MacroCreateAndRunMacro = false;
            var waitCycleCount = 0;
            while (Operation.IsMacroRunning())                 
            {
                if (waitCycleCount > MaxWaitCycles)
                {
                    Trace.WriteLine("TryRunMacro aborting, macro is running, wait cycles passed: " + waitCycleCount);
                    return false;
                }
                Thread.Sleep(ThreadSleepTime);
                waitCycleCount = waitCycleCount + 1;
            }
            if (UseMacroBuilder)
            {
                while (Operation.IsMacroRunning())
                {
                    Thread.Sleep(ThreadSleepTime);
                }                
                return true;
            } 
            string applicationMacroDirectory = "";
            // The option may list several folders separated by semicolons.
            TeklaStructuresSettings.GetAdvancedOption("XS_MACRO_DIRECTORY", ref applicationMacroDirectory);
            applicationMacroDirectory = applicationMacroDirectory.Split(';')[0];   // use first macro folder if several folders defined
            // For a first folder "C:\Macros" this gives "C:\Macros\modeling\CommentToolScripts".
            var macroSubFolder =  Path.Combine(applicationMacroDirectory, "modeling", MacroSubFolder);
         
            if (!Directory.Exists(macroSubFolder))
            {
                // CreateDirectory also creates any missing parent folders on the path.
                Directory.CreateDirectory(macroSubFolder);
            }
            var macroFilePath = Path.Combine(macroSubFolder, MacroTemp + macro.ToString() + ".cs");         

            if (File.Exists(macroFilePath))
            {
                // The file is reused only if its local last-write date is today and no parameter
                // is given. A file written yesterday is regenerated even if its content is
                // unchanged. A parameter is baked into the script text, so such a call always
                // writes the script anew.
                if (parameter == null && File.GetLastWriteTime(macroFilePath).Date == DateTime.Now.Date) MacroCreateAndRunMacro = true;
            }
          
            // Reached when the file is missing, was last written on an earlier day, or a parameter
            // was given.
            if (!MacroCreateAndRunMacro)
            {
                MacroCreateAndRunMacro = CreateMacro(macro, macroFilePath, parameter);
            }
            if (MacroCreateAndRunMacro)
            {
                // Only the file name is passed on; TryRunMacro rebuilds the full path from the
                // same advanced option and subfolder.
                MacroCreateAndRunMacro = TryRunMacro(Path.GetFileName(macroFilePath));
            }

            // A script with a parameter holds the values of a single call, so it is deleted after
            // the attempt whether the run succeeded or not. A failed delete is ignored because the
            // next call with a parameter overwrites the file.
            if (parameter != null)
            {
                try
                {
                    File.Delete(macroFilePath);
                }
                catch
                {
                   
                }
            }
            

            return MacroCreateAndRunMacro;
        }

        /// <summary>
        /// Escapes text for a regular quoted C# literal. Backslashes are doubled first, so the
        /// backslashes added before quotes are not doubled again: a"b\c becomes a\"b\\c. Null stays
        /// null.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// A verbatim @"..." literal only needs its quotes doubled, so a Windows path such as
        /// C:\out\a.png passes through unchanged. Null stays null, and string concatenation then
        /// inserts it as empty text.
        /// </summary>
        private static string EscapeVerbatimLiteral(string value)
        {
            return value == null ? null : value.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Writes a class Script in namespace Tekla.Technology.Akit.UserScript with a static
        /// Run(IScript akit), filled with the akit calls for macrotype. Returns true once every
        /// line is written. Any exception returns false and may leave a partly written file behind.
        /// </summary>
        private static bool CreateMacro(Macro macrotype, string macrofile, string parameter = null)
        {
            var success = false;
            StreamWriter macroFile = null;
            try
            {
                // This StreamWriter constructor overwrites an existing file, so a stale or
                // parametrized script is replaced completely.
                macroFile = new StreamWriter(macrofile);
                macroFile.WriteLine("namespace Tekla.Technology.Akit.UserScript");
                macroFile.WriteLine("{");
                macroFile.WriteLine("    public class Script");
                macroFile.WriteLine("    {");
                macroFile.WriteLine("        public static void Run(Tekla.Technology.Akit.IScript akit)");
                macroFile.WriteLine("        {");
                switch (macrotype)
                {
                    case Macro.TakeSnapshot:
                        macroFile.WriteLine("akit.Callback(\"diaDisplaySnapshotDialog\", \"\", \"main_frame\");");
                        macroFile.WriteLine("akit.ValueChange(\"snapshot_dialog\", \"snapshot_selection\", \"2\");");
                        macroFile.WriteLine("akit.PushButton(\"options\", \"snapshot_dialog\");");
                        macroFile.WriteLine("akit.ValueChange(\"snapshot_option_dialog\", \"dpi\", \"72\");");
                        macroFile.WriteLine("akit.PushButton(\"option_ok\", \"snapshot_option_dialog\");");
                        macroFile.WriteLine("akit.ValueChange(\"snapshot_dialog\", \"target_selection\", \"0\");");
                        macroFile.WriteLine("akit.PushButton(\"take_snapshot\", \"snapshot_dialog\");");
                        macroFile.WriteLine("akit.PushButton(\"cancel\", \"snapshot_dialog\");");
                        break;
                    case Macro.TakeSnapshotDrawing:
                        macroFile.WriteLine("akit.Callback(\"diaDisplaySnapshotDialog\", \"\", \"main_frame\");");
                        macroFile.WriteLine("akit.ValueChange(\"snapshot_dialog\", \"snapshot_selection\", \"1\");");
                        // The parameter, a file name, goes into a verbatim literal; with no
                        // parameter the generated value is @"".
                        macroFile.WriteLine("akit.ValueChange(\"snapshot_dialog\", \"filename\", @\"" + EscapeVerbatimLiteral(parameter) + "\");");
                        macroFile.WriteLine("akit.PushButton(\"take_snapshot\", \"snapshot_dialog\");");
                        macroFile.WriteLine("akit.PushButton(\"cancel\", \"snapshot_dialog\");");
                        break;
                    case Macro.ViewProjectionOrthogonal:
                        // With no parameter the dialog is opened for the window "View_01
                        // window_1"; otherwise the parameter is used as the window name.
                        if (parameter == null)
                        {
                            macroFile.WriteLine("akit.Callback(\"acmd_display_selected_object_dialog\", \"\", \"View_01 window_1\");");
                        }
                        else
                        {
                            macroFile.WriteLine("akit.Callback(\"acmd_display_selected_object_dialog\", \"\", \"" + EscapeLiteral(parameter) + "\");");
                        }
                        macroFile.WriteLine("akit.PushButton(\"on_off_button\", \"dia_view_dialog\");");
                        // This case and ViewProjectionPerspective differ only in the v1_projection
                        // value, "0" here and "1" there.
                        macroFile.WriteLine("akit.ValueChange(\"dia_view_dialog\", \"v1_projection\", \"0\");");
                        macroFile.WriteLine("akit.PushButton(\"v1_modify\", \"dia_view_dialog\");");
                        macroFile.WriteLine("akit.PushButton(\"v1_cancel\", \"dia_view_dialog\");");
                        break;
                    case Macro.ViewProjectionPerspective:
                        if (parameter == null)
                        {
                            macroFile.WriteLine("akit.Callback(\"acmd_display_selected_object_dialog\", \"\", \"View_01 window_1\");");
                        }
                        else
                        {
                            macroFile.WriteLine("akit.Callback(\"acmd_display_selected_object_dialog\", \"\", \"" + EscapeLiteral(parameter) + "\");");
                        }
                        macroFile.WriteLine("akit.PushButton(\"on_off_button\", \"dia_view_dialog\");");
                        macroFile.WriteLine("akit.ValueChange(\"dia_view_dialog\", \"v1_projection\", \"1\");");
                        macroFile.WriteLine("akit.PushButton(\"v1_modify\", \"dia_view_dialog\");");
                        macroFile.WriteLine("akit.PushButton(\"v1_cancel\", \"dia_view_dialog\");");
                        break;
                    case Macro.SetCurrentView:
                        {
                            // With no parameter, Run gets an empty body, and the script is still
                            // written and run.
                            if (parameter != null)
                            {
                                // Ends the current command, opens the named views dialog, selects
                                // the view named by the parameter in its list, and closes the
                                // dialog.
                                macroFile.WriteLine("akit.CommandEnd();");
                                macroFile.WriteLine("akit.CommandStart(\"ail_named_views\", \"\", \"main_frame\");");
                                macroFile.WriteLine("akit.ListSelect(\"Modelling named views\", \"dia_visible_view_list\", \"" + EscapeLiteral(parameter) + "\");");
                                macroFile.WriteLine("akit.PushButton(\"v1_named_cancel\", \"Modelling named views\");");
                            }
                            break;
                        }

                }
                macroFile.WriteLine("        }");
                macroFile.WriteLine("    }");
                macroFile.WriteLine("}");
                // Set only after the closing braces are written, so a true result means the script
                // text is complete.
                success = true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Runs even after the catch returns false, so the file handle is released and the
                // buffered text is flushed in both outcomes.
                if (macroFile!=null)macroFile.Close();
            }
            return success;
        }

        /// <summary>
        /// Runs a script by file name relative to MacroSubFolder and throws ArgumentNullException
        /// for a null or empty name. Returns false when the file is missing, another macro runs
        /// past the wait limit, RunMacro reports failure, or any exception is raised.
        /// </summary>
        public static bool TryRunMacro(string macroName)
        {
            if (string.IsNullOrEmpty(macroName)) throw new ArgumentNullException();            
            string MacroPath = string.Empty;
            // MacroPath is filled even when the file is missing, so the trace shows the exact path
            // that was checked.
            if (!MacroFileExists(macroName, ref  MacroPath))
            {
                Trace.WriteLine("TryMacro aborting, macro file does not exist: " + MacroPath);
                return false;
            }

            try
            {
                var waitCycleCount = 0;
                while (Operation.IsMacroRunning())
                {
                    if (waitCycleCount > MaxWaitCycles)
                    {
                        Trace.WriteLine("TryRunMacro aborting, macro is running, wait cycles passed" + waitCycleCount);
                        return false;
                    }
                    Thread.Sleep(ThreadSleepTime);
                    Trace.WriteLine("TryRunMacro paused, macro already running, cycle: " + waitCycleCount);
                    waitCycleCount = waitCycleCount + 1;
                }
                // MacroSubFolder is not blank, so the macro is started by the relative path, e.g.
                // "CommentToolScripts\_tmp_TakeSnapshot.cs".
                var runOK = Operation.RunMacro(string.IsNullOrWhiteSpace(MacroSubFolder) ? macroName : Path.Combine(MacroSubFolder, macroName));
                if (!runOK)
                {
                    Trace.WriteLine("TryMacro failed, program continued: " + macroName);
                    return runOK;
                }
                // This wait has no cycle limit, so the caller resumes only after the started macro
                // has finished.
                while (Operation.IsMacroRunning())
                {
                    Thread.Sleep(ThreadSleepTime);
                }
                return runOK;
            }
            catch (Exception e)
            {
                Trace.WriteLine("TryMacro exception, terminated: " + macroName);
                Trace.WriteLine(e.Message + Environment.NewLine + e.StackTrace + (e.InnerException != null ? e.InnerException.Message : string.Empty));
                return false;
            }
        }

        /// <summary>
        /// Builds the expected script path from the first folder in XS_MACRO_DIRECTORY and reports
        /// whether a file exists there. The path is returned through the ref argument in both
        /// outcomes.
        /// </summary>
        static bool MacroFileExists(string macroName, ref string macroFullPath)
        {
            if (string.IsNullOrEmpty(macroName)) throw new ArgumentNullException();
            var applicationMacroDirectory = "";
            TeklaStructuresSettings.GetAdvancedOption("XS_MACRO_DIRECTORY", ref applicationMacroDirectory);
            applicationMacroDirectory = applicationMacroDirectory.Split(';')[0];   // use first macro folder if several folders defined
            // With the current non-blank MacroSubFolder, the else branch is taken, matching the
            // folder where RunMacro writes its scripts.
            if (string.IsNullOrWhiteSpace(MacroSubFolder)) 
            {
                macroFullPath = Path.Combine(applicationMacroDirectory, macroName);    
            } 
            else
            {
                macroFullPath = Path.Combine(applicationMacroDirectory, "modeling", MacroSubFolder, macroName);
            }
            return File.Exists(macroFullPath);
        }   
    }
}
