using System.IO;
using System.Threading;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;


namespace InsertExportReferenceModels
{
	/// <summary>
	/// Runs the DGN export component and waits for its output file.
	/// </summary>
	public class ExportDgn
	{
		private const string Extension = ".dgn";
		
		/// <summary>
		/// Creates the DGN file.
		/// </summary>
		/// <param name="outputFile">The output file.</param>
		/// <param name="all">if set to <c>true</c> [all].</param>
		/// <returns>Returns is operation succesful</returns>
		internal bool CreateDgnFile(string outputFile, bool all)
		{
			outputFile += Extension;
			//	AllObjects = 0,
			//	SelectedObjects = 1

			int selected = 1;
			if (all)
				selected = 0;
			
			var input = new ComponentInput();
			input.AddOneInputPosition(new Point());
			var component = new Component(input);
			component.Name = "Tekla Structures DGN export";
			component.Number = 440000003;
			component.SetAttribute("includedobjects", selected);
			component.SetAttribute("filename", outputFile);
			
			// Unlike the DWG export, a failed insert returns false at once, and a successful one
			// waits for the file.
			if (!component.Insert())
			{
				return false;
			}
			// Polls for up to about 10 seconds (100 × 100 ms).
			for (int i = 0; i < 100; i++)
			{
				if(File.Exists(outputFile)) return true;
				Thread.Sleep(100);
			}

			return false;
		}
	}
}
