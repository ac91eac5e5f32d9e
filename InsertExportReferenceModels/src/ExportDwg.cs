/*
 * Exports the model, or only its selected objects, to a DWG file by inserting the DWG export
 * component at the origin with fixed settings and the given output path. The file name is passed
 * on unchanged, with no extension appended.
 */
using System.IO;
using System.Threading;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;

namespace InsertExportReferenceModels
{
	public class ExportDwg
	{
		private const string Extension = ".dwg";
		
		/// <summary>
		/// Creates the DWG file.
		/// </summary>
		/// <param name="outputFile">The output file.</param>
		/// <param name="all">if set to <c>true</c> [all].</param>
		/// <returns>Returns the create file result</returns>
		internal bool CreateDwgFile(string outputFile, bool all)
		{
			//	AllObjects = 0,
			//	SelectedObjects = 1

			int selected = 1;
			if (all)
				selected = 0;
			
			var input = new ComponentInput();
			input.AddOneInputPosition(new Point());
			var component = new Component(input);
			component.Name = "Tekla Structures DWG export";
			component.Number = 440000004;
			component.SetAttribute("includedobjects", selected);
			component.SetAttribute("innercontours", 0);
			component.SetAttribute("cuts", 0);
			component.SetAttribute("boltaccuracy", 2);
			component.SetAttribute("partaccuracy", 0);
			component.SetAttribute("exporttype", 0);
			component.SetAttribute("outtype", 0);
			component.SetAttribute("outfile", outputFile);
			
			if (component.Insert())
			{
				return true;
			}
			// Checks for the output file up to 100 times, 100 ms apart, which is about 10 seconds,
			// and returns true once it appears.
			for (int i = 0; i < 100; i++)
			{
				if(File.Exists(outputFile)) return true;
				Thread.Sleep(100);
			}
				
			return false;
		}
	}
}
