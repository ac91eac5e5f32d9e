/*
 * Exports to a SketchUp file by running an external ExportSketchUp.exe found under the XSBIN
 * folder and passing every setting on its command line. Settings start as "0" and are overwritten
 * from the attributes dictionary by key, matched against the names of ExportModels.SkpAttributes;
 * unknown keys and empty values are ignored. The call blocks until the process exits, and success
 * is judged only by whether the .skp file exists afterwards.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Tekla.Structures;

namespace InsertExportReferenceModels
{
	public class ExportSkp
	{
		private const string Extension = ".skp";
		
		/// <summary>
		/// Creates the skp file.
		/// </summary>
		/// <param name="outputFile">The output file.</param>
		/// <param name="all">if set to <c>true</c> [all].</param>
		/// <param name="attributes">The attributes.</param>
		/// <returns>Returns the create file result</returns>
		internal bool CreateSkpFile(string outputFile, bool all, Dictionary<string, string> attributes)
		{
			string skpName = outputFile + Extension;
			string output = "\"" + skpName + "\"";
			
			string createAll = "0";
			
			string reverceFaces = "0";
			string parts = "0";
			string pourObj = "0";
			string revBars = "0";
			string bolts = "0";
			string surfaceTreat = "0";
			string welds = "0";
			
			foreach (var item in attributes)
			{
				string key = item.Key;
				var value = "0";
				attributes.TryGetValue(key, out value);
				if (value == null || string.IsNullOrEmpty(value)) continue;

				if (key == ExportModels.SkpAttributes.ReverceFaces.ToString())
				{
					reverceFaces = value.ToString(CultureInfo.InvariantCulture);
				}
				else if (key == ExportModels.SkpAttributes.Parts.ToString())
				{
					parts = value.ToString(CultureInfo.InvariantCulture);
				}
				else if (key == ExportModels.SkpAttributes.PourObjects.ToString())
				{
					pourObj = value.ToString(CultureInfo.InvariantCulture);
				}
				else if (key == ExportModels.SkpAttributes.ReinforcingBars.ToString())
				{
					revBars = value.ToString(CultureInfo.InvariantCulture);
				}
				else if (key == ExportModels.SkpAttributes.Bolts.ToString())
				{
					bolts = value.ToString(CultureInfo.InvariantCulture);
				}
				else if (key == ExportModels.SkpAttributes.SurfaceTreatments.ToString())
				{
					surfaceTreat = value.ToString(CultureInfo.InvariantCulture);
				}
				else if (key == ExportModels.SkpAttributes.Welds.ToString())
				{
					welds = value.ToString(CultureInfo.InvariantCulture);
				}
			}
			// createAll becomes "1" when all is false and stays "0" when all is true.
			if (!all)
			{
				createAll = "1";
			}

			// The arguments are positional: the quoted output path, then createAll, reverse faces,
			// parts, pour objects, reinforcing bars, bolts, surface treatments and welds, for
			// example "m.skp" 0 0 1 0 0 0 0 0.
			output = output + " " + createAll + " " + reverceFaces + " " + parts + " " + pourObj + " " + revBars + " " + bolts + " " + surfaceTreat + " " + welds;
			
			var temp = string.Empty;
			TeklaStructuresSettings.GetAdvancedOption("XSBIN", ref temp);
			var exe = temp + "\\applications\\tekla\\Model\\ExportToRevit\\ExportToSketchUp\\Needed\\ExportToSketchUp\\ExportSketchUp.exe";
			
			var p = new Process();

			if (File.Exists(exe))
			{
				p.StartInfo.FileName = exe;
				p.StartInfo.Arguments = output;
				// If the process fails to start, a message box is shown and false is returned; the
				// process object is disposed in either case.
				try
				{
					p.Start();
					p.WaitForExit();
				}
				catch
				{
					MessageBox.Show("Starting of ExportSketchUp.exe failed.");
					return false;
				}
				finally
				{
					p.Dispose();
				}
			}
			else
			{
				MessageBox.Show("ExportSketchUp.exe missing");
				return false;
			}

			return File.Exists(skpName);
		}
	}
}
