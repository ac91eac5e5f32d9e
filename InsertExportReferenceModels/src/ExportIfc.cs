/*
 * Produces an IFC export by inserting the ExportIFC plug-in component at the origin, configured in
 * layers: fixed defaults first, then either the settings read from a standard XML file or, when no
 * such file is found, the caller's attribute dictionary. After the settings are applied, the
 * Format attribute is read back to choose the file extension, the output path with that extension
 * is set, and the component is inserted. The method then waits for the file to appear. Failures
 * are appended as lines to the caller's errorInfo text and signalled by a false result. The nested
 * enums supply attribute names through ToString and integer values through casts.
 */
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;

namespace InsertExportReferenceModels
{
	public class ExportIfc
	{
		internal bool CreateIfcFile(string outputFile, bool all, Dictionary<string, string> attributes, 
			string standardFile, out string extension, ref string errorInfo)
		{
			extension = Constants.DotIfc;
			
			var input = new ComponentInput();
			input.AddOneInputPosition(new Point());
			var component = new Component(input);
			component.Name = "ExportIFC";
			component.Number = -100000;
			
			#region Set attributes
			
			// These are defaults; any key that the later SetAttributes call also carries replaces
			// them.
			component.SetAttribute(Attributes.Format.ToString(), (int)Format.IFC);
			component.SetAttribute(Attributes.ExportType.ToString(), (int)ExportType.CoordinationView2);
			component.SetAttribute(Attributes.BaseQuantities.ToString(), (int)BaseQuantities.Yes);
			component.SetAttribute(Attributes.GridExport.ToString(), (int)GridExport.No);
			component.SetAttribute(Attributes.Assemblies.ToString(), (int)Assemblies.No);
			component.SetAttribute(Attributes.Bolts.ToString(), (int)Bolts.No);
			component.SetAttribute(Attributes.ReinforcingBars.ToString(), (int)ReinforcingBars.No);
			component.SetAttribute(Attributes.PourObjects.ToString(), (int)PourObjects.No);
			component.SetAttribute(Attributes.SectionedSpine.ToString(), (int)SectionedSpine.No);

			var tempFolder = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			var tempFile = string.Empty;
			// A name with no backslash is also tried as a file in the assembly folder with the
			// suffix ".IFCExportPlugin.MainDialog.xml". For example, "mySettings" becomes
			// "<assembly folder>\mySettings.IFCExportPlugin.MainDialog.xml". The name as given is
			// checked first.
			if (!standardFile.Contains(Constants.BackSlash)) // not whole path
				tempFile = tempFolder + Constants.BackSlash + standardFile + ".IFCExportPlugin.MainDialog.xml";
			
			bool standardFileExist = false;
			if (File.Exists(standardFile))
			{
				standardFileExist = true;
			}else if (File.Exists(tempFile))
			{
				standardFile = tempFile;
				standardFileExist = true;
			}
			
			if(standardFileExist)
			{
				// When a standard file is found, its values are applied and the attributes
				// argument is ignored.
				var attributeDic = LoadAttributesFromFile(standardFile);
				component = SetAttributes(component, attributeDic);
			}else
				component = SetAttributes(component, attributes);
			
			#endregion
			
			var format = 0;
			// Format is read back after all settings are applied, so a Format in the attributes
			// dictionary decides the extension. LoadAttributesFromFile drops Format, so with a
			// standard file the default IFC format and ".ifc" remain.
			component.GetAttribute(Attributes.Format.ToString(), ref format);
			switch (format)
			{
				case (int)Format.IFC:
					extension = Constants.DotIfc;
					break;
				case (int)Format.ifcXML:
					extension = Constants.DotIfcXml;
					break;
				case (int) Format.ifcZIP:
					extension = Constants.DotIcfZip;
					break;
				case (int)Format.ifcXmlZip:
					extension = Constants.DotIcfZip;
					break;
			}
			
			
			if (all)
			{
				component.SetAttribute("CreateAll", 1);
			}else
			{
				component.SetAttribute("CreateAll", 0);
			}
			
			component.SetAttribute("OutputFile", outputFile + extension);

			if (!component.Insert())
			{
				errorInfo += "Ifc pluging usage failed" + Environment.NewLine;
				errorInfo += "Ifc file:" + outputFile + extension + Environment.NewLine;
				errorInfo += "Ifc pluging usage failed" + Environment.NewLine;
				return false;
			}
			// Polls up to 10 times at one-second intervals, which is about 10 seconds in total.
			for (int i = 0; i < 10; i++)
			{
				if (File.Exists(outputFile + extension)) return true;
				Thread.Sleep(1000);
			}
			errorInfo += "Ifc file:" + outputFile + extension + " creation failed" + Environment.NewLine;
			return false;

		}
		
		public enum Format { IFC = 0, ifcXML = 1, ifcZIP = 2, ifcXmlZip = 3}
		public enum ExportType {CoordinationView2 = 0, Surfacegeometry = 1, SteelFabricationView = 2}
		public enum BaseQuantities {No = 0, Yes = 1}
		public enum GridExport {No = 0, Yes = 1}
		public enum Assemblies {No = 0, Yes = 1}
		public enum Bolts { No = 0, Yes = 1}
		public enum ReinforcingBars{ No = 0, Yes = 1}
		public enum PourObjects{ No = 0, Yes = 1}
		public enum Welds{ No = 0, Yes = 1}
		public enum LayersNameAsPart{ No = 0, Yes = 1}
		public enum SurfaceTreatments{ No = 0, Yes = 1}
		public enum ExcludeSnglPrtAsmb{ No = 0, Yes = 1}
		public enum LocsFromOrganizer{ No = 0, Yes = 1}
		public enum PLprofileToPlate{ No = 0, Yes = 1}
		public enum SectionedSpine{ No = 0, Yes = 1}
        /// <summary>
        /// SetAttributes compares keys with this text, which matches the name of the
        /// Attributes.BasePointName member.
        /// </summary>
        private const string BasePointName = "BasePointName";
        public enum Attributes {Format = 0, ExportType = 1, BaseQuantities = 2, GridExport = 3, Assemblies = 4, Bolts = 5, ReinforcingBars = 6, PourObjects = 7, 
			Welds = 8, LayersNameAsPart = 9, SurfaceTreatments = 10, ExcludeSnglPrtAsmb = 11, LocsFromOrganizer = 12,
			PLprofileToPlate = 13, SectionedSpine = 14, ViewColors = 15, PSetContent = 16, AdditionalPSets = 17, BasePointName = 18,
            LocationBy = 19, SolidModelRep = 20, UseExtendedClass = 21, KeepStrFrameAndMembers = 22, CurveSet2D = 23,
            ConvertColorsTo8Bit = 24, ConvertColorsTo8Bit1 = 25, IncludeLinesInAssembly = 26, ExportPours = 27, ExportSolids = 28,
            ObjectGeometryBySolids = 29, ExportPhases = 30, SewingTolerance = 31, ExportDeformedReinforcingBars = 32,
            AutoCADPlant3D = 33, SelectImportDestination = 34}

		
		/// <summary>
		/// Sets the attributes.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <param name="attributes">The attributes.</param>
		/// <returns>Returns the component</returns>
		private Component SetAttributes(Component component, Dictionary<string, string> attributes)
		{
			foreach(var key in attributes.Keys)
			{
				var value = "0";
				attributes.TryGetValue(key, out value);
				var res = 0;
				// Null or empty values are skipped and keep what the component already holds.
				// Non-integer values and the base point name are set as strings, and integers as
				// ints. For example, "1" becomes int 1, "1.5" stays a string, and a base point
				// named "1" stays the string "1".
				if (string.IsNullOrEmpty(value)) continue;
                if (key == BasePointName || !int.TryParse(value, out res))
                {
                    component.SetAttribute(key, value);
                    continue;
                }
                if (int.TryParse(value, out res))
				{
					component.SetAttribute(key, res);
				}
			}
			return component;
		}

		/// <summary>
		/// Loads the attributes from file.
		/// </summary>
		/// <param name="standardFile">The standard file.</param>
		/// <returns>Returns dictionary of attributes</returns>
		private Dictionary<string, string> LoadAttributesFromFile(string standardFile)
		{
			var dic = new Dictionary<string, string>();
			
			//create a dataset and load the file into the dataset
			var dataSet = new DataSet(standardFile);
			if (File.Exists(standardFile))
			{
				using (var xmlFile = new XmlTextReader(standardFile))
				{
					// With no resolver set, external resources that the XML refers to are not
					// fetched while reading.
					xmlFile.XmlResolver = null;
					dataSet.ReadXml(xmlFile);
				}
			}
			// Only the first table's first row is used; each column becomes a key, with its cell
			// text as the value.
			foreach (var dc in dataSet.Tables[0].Columns)
			{
				var column = dc as DataColumn;
				if (column != null)
				{
					var name = column.ColumnName;
					// The value "-2" marks a column to skip. Format and CreateAll are never taken
					// from the file, a cell that cannot be read is dropped, and so is a cell whose
					// text is itself "-2".
					var val = "-2";
					if (name != Attributes.Format.ToString() && name != "CreateAll")
					{
						try
						{
							val = dataSet.Tables[0].Rows[0][column.ColumnName].ToString();
						}
						catch
						{
						}
					}
					if(val != "-2"){
						dic.Add(name, val);
					}
				}
			}
			return dic;
		}
	}
}
