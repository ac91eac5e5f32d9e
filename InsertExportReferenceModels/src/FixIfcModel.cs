/*
 * Rewrites exported IFC text files in place, moving their first local placement by the model's
 * offset and rotation and renaming material strings. FixIfcCoordinatesAndMaterials reads the
 * offset and rotation once, then calls ModifyIfcFiles for each .ifc file in the folder. That call
 * stores the material dictionary in a field, turns the rotation into a unit x-axis direction and
 * hands over to ModifyIfc, which reads every line, rewrites materials through CheckMaterialType,
 * and writes the file back with new placement entities added.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System;
using System.Xml.Linq;
using Tekla.Structures;
using Tekla.Structures.Geometry3d;
using Matrix = Tekla.Structures.Geometry3d.Matrix;
using System.Windows.Forms;

namespace InsertExportReferenceModels
{
	public class FixIfcModel
	{
		/// <summary>
		/// ModifyIfcFiles sets this before each file is read. CheckMaterialType iterates it, so
		/// ModifyIfc on an existing file returns false while it is still null.
		/// </summary>
		private Dictionary<string, string> materialTypesDic = null;
		
		public bool ModifyIfc(string modelFile, double xOff, double yOff, double zOff, double xVecX, double xVecY, double xVecZ)
		{
			var yVecX = 0.0;
			var yVecY = 1.0;
			var yVecZ = 0.0;
			var zDirX = 0.0;
			var zDirY = 0.0;
			var zDirZ = 1.0;
			
			// IFC real numbers need a decimal point, so integral values get a trailing one: 1500
			// becomes "1500." and 0.5 stays "0.5".
			var xof = xOff.ToString(CultureInfo.InvariantCulture).Replace(',', '.');
			if (!xof.Contains(".")) xof += ".";
			var yof = yOff.ToString(CultureInfo.InvariantCulture).Replace(',', '.');
			if (!yof.Contains(".")) yof += ".";
			var zof = zOff.ToString(CultureInfo.InvariantCulture).Replace(',', '.');
			if (!zof.Contains(".")) zof += ".";
			var xvex = xVecX.ToString(CultureInfo.InvariantCulture).Replace(',', '.');
			if (!xvex.Contains(".")) xvex += ".";
			var xvey = xVecY.ToString(CultureInfo.InvariantCulture).Replace(',', '.');
			if (!xvey.Contains(".")) xvey += ".";
			var xvez = xVecZ.ToString(CultureInfo.InvariantCulture).Replace(',', '.');
			if (!xvez.Contains(".")) xvez += ".";

			var yvex = yVecX.ToString(CultureInfo.InvariantCulture).Replace(',', '.');
			if (!yvex.Contains(".")) yvex += ".";
			var yvey = yVecY.ToString(CultureInfo.InvariantCulture).Replace(',', '.');
			if (!yvey.Contains(".")) yvey += ".";
			var yvez = yVecZ.ToString(CultureInfo.InvariantCulture).Replace(',', '.');
			if (!yvez.Contains(".")) yvez += ".";
			
			var dzx = zDirX.ToString(CultureInfo.InvariantCulture).Replace(',','.');
			if(!dzx.Contains(".")) dzx += ".";
			var dzy = zDirY.ToString(CultureInfo.InvariantCulture).Replace(',','.');
			if(!dzy.Contains(".")) dzy += ".";
			var dzz = zDirZ.ToString(CultureInfo.InvariantCulture).Replace(',','.');
			if(!dzz.Contains(".")) dzz += ".";

			
			var lines = new List<string>();
			string lastLine = string.Empty;
			// A missing file is left untouched and counts as success.
			if (File.Exists(modelFile))
			{
				//Read
				try
				{
					using (StreamReader reader = new StreamReader(modelFile))
					{
						string line;
						while ((line = reader.ReadLine()) != null)
						{
							line = CheckMaterialType(line);
							// The last line starting with "#", as written, gives the highest entity
							// number; the new entities are numbered and written after it.
							if (line.StartsWith("#"))
							{
								lastLine = line;
							}
							lines.Add(line);
						}
						reader.Close();
					}
				}
				catch
				{
					return false;
				}
				
				//Modify
				var count = int.Parse(lastLine.Remove(lastLine.IndexOf("=", StringComparison.Ordinal)).Replace("#", string.Empty));
				// The number between '#' and '=' on lastLine is parsed, so the file needs at least
				// one such line. For example, "#1234= IFCWALL(...)" gives 1234, count becomes
				// 1235, and the new entities take numbers 1236 to 1240.
				count++;
				try
				{
					var added = false;
					var coordinatesStarted = false;
					using (StreamWriter writer = new StreamWriter(modelFile))
					{
						foreach (var line in lines)
						{
							if (!added && !line.Contains("IFCLOCALPLACEMENT"))
							{
								writer.WriteLine(line);
								
							}else if(!added && line.Contains("IFCLOCALPLACEMENT"))
							{
								// Only the first IFCLOCALPLACEMENT line is changed: it is cut
								// after its first comma and closed with a reference to the new
								// placement. For example, "#20= IFCLOCALPLACEMENT($,#19);" becomes
								// "#20= IFCLOCALPLACEMENT($,#1240);".
								var start = line.Remove(line.IndexOf(',') + 1);
								var newLine = start + "#" + (count + 5).ToString(CultureInfo.InvariantCulture) + ");";
								writer.WriteLine(newLine);
								added = true;
							}
							else if(line == lastLine)
							{
								writer.WriteLine(line);
								coordinatesStarted = true;
							}else if(coordinatesStarted)
							{
								// This branch runs on the line after lastLine (in a STEP file,
								// normally ENDSEC;), so the new entities are written before that
								// line.
								var newLine = "#" + (count + 1).ToString(CultureInfo.InvariantCulture) + "= IFCCARTESIANPOINT((" + xof + "," + yof + "," + zof +"));";
								writer.WriteLine(newLine);
								newLine = "#" + (count + 2).ToString(CultureInfo.InvariantCulture) + "= IFCDIRECTION((" + xvex + "," + xvey + "," + xvez + "));";
								writer.WriteLine(newLine);
								newLine = "#" + (count + 3).ToString(CultureInfo.InvariantCulture) + "= IFCDIRECTION((" + yvex + "," + yvey + "," + yvez +"));";
								writer.WriteLine(newLine);
								
								newLine = "#" + (count + 4).ToString(CultureInfo.InvariantCulture) + "= IFCDIRECTION((" + dzx + "," + dzy + "," + dzz +"));";
								writer.WriteLine(newLine);

								// IFCAXIS2PLACEMENT3D takes the location, then the z axis, then
								// the x reference direction, hence the order #count+1, #count+4,
								// #count+2.
								newLine = "#" + (count + 5).ToString(CultureInfo.InvariantCulture) + "= IFCAXIS2PLACEMENT3D(#" + (count + 1).ToString(CultureInfo.InvariantCulture) +
									",#" + (count + 4).ToString(CultureInfo.InvariantCulture) + ",#" + (count + 2).ToString(CultureInfo.InvariantCulture) + ");";
								writer.WriteLine(newLine);
								
								
								writer.WriteLine(line);
								coordinatesStarted = false;
							}else
							{
								writer.WriteLine(line);
							}
						}
						writer.Close();
					}
				}
				catch
				{
					return false;
				}
			}
			return true;
		}

		internal bool FixIfcCoordinatesAndMaterials(string folder, Dictionary<string, string> materialsDic)
		{
			bool ok = true;

			var loc = new Location();
			double xOff;
			double yOff;
			double zOff;
			double rot;
			loc.GetOffsetData(out xOff, out yOff, out zOff, out rot, false);

			var modelInfo = new DirectoryInfo(folder);
			
			foreach (var infoFile in modelInfo.GetFiles("*.ifc"))
			{
				// The rotation is passed negated and the z shift as 0. A failing file does not
				// stop the loop; the result is false if any file failed, and true for a folder
				// with no .ifc files.
				if (!ModifyIfcFiles(infoFile.FullName, xOff, yOff, 0, -rot, materialsDic))
				{
					ok = false;
				}
			}

			return ok;
		}

		internal bool ModifyIfcFiles(string modelFile, double oX, double oY, double oZ, double r, Dictionary<string, string> materialTypesDicIn)
		{
			materialTypesDic = materialTypesDicIn;

			double xVecX = 1.0;
			double xVecY = 0.0;
			double rad = r / 180.0 * Math.PI;
			
			// Each range picks a vector along the rotated x axis, either (1, tan r) or (-1, -tan
			// r) by quadrant, or an exact axis at a multiple of 90; normalizing then gives (cos r,
			// sin r). For example, r = 30 gives (1, 0.577) and then (0.866, 0.5), and r = 120
			// gives (-1, 1.732) and then (-0.5, 0.866).
			if(Math.Abs(r - 0.0) < Constants.Epsilon)
			{
				xVecX = 1.0;
				xVecY = 0.0;
			}else if(r < -270.0)
			{
				xVecX = 1.0;
				xVecY = Math.Tan(rad);
			}else if(Math.Abs(r - (-270)) < Constants.Epsilon)
			{
				xVecX = 0.0;
				xVecY = 1.0;
			}else if(r < -180 && r > -270)
			{
				xVecX = -1.0;
				xVecY = -Math.Tan(rad);
			}else if(Math.Abs(r - (-180)) < Constants.Epsilon)
			{
				xVecX = -1.0;
				xVecY = 0.0;
			}else if(r < -90 && r > -180)
			{
				xVecX = -1.0;
				xVecY = -Math.Tan(rad);
			}else if(Math.Abs(r - (-90)) < Constants.Epsilon)
			{
				xVecX = 0.0;
				xVecY = -1.0;
			}else if(r < 0 && r > -90)
			{
				xVecX = 1.0;
				xVecY = Math.Tan(rad);
			}else if(r > 0 && r < 90)
			{
				xVecX = 1.0;
				xVecY = Math.Tan(rad);
			}else if(Math.Abs(r - 90) < Constants.Epsilon)
			{
				xVecX = 0.0;
				xVecY = 1.0;
			}
			if(r > 90 && r < 180)
			{
				xVecX = -1.0;
				xVecY = -Math.Tan(rad);
			}else if(Math.Abs(r - 180) < Constants.Epsilon)
			{
				xVecX = -1.0;
			}
			// Angles below -360 or from 360 up fall through every branch and keep the default
			// direction (1, 0).
			if(r > 180 && r < 270)
			{
				xVecX = -1.0;
				xVecY = -Math.Tan(rad);
			}else if(Math.Abs(r - 270) < Constants.Epsilon)
			{
				xVecX = 0.0;
				xVecY = -1.0;
			}else if(r > 270 && r < 360)
			{
				xVecX = 1.0;
				xVecY = Math.Tan(rad);
			}
			
			var vec = new Vector(xVecX, xVecY, 0);
			vec.Normalize();
			xVecX = vec.X;
			xVecY = vec.Y;
			
			return ModifyIfc(modelFile, oX, oY, oZ, xVecX, xVecY, 0);
		}

		private string CheckMaterialType(string line)
		{
			foreach (var key in materialTypesDic.Keys)
			{
				string materialType = string.Empty;
				if (key != null)
				{
					materialTypesDic.TryGetValue(key, out materialType);
				}
				// Looks for a dictionary value in the form '/value' and rewrites it to
				// 'value/key'. For example, with key S355 and value STEEL, '/STEEL' becomes
				// 'STEEL/S355'. The first key whose value matches wins, in dictionary enumeration
				// order.
				var search = "'/" + materialType + "'";
				if (line.Contains(search))
				{
					return line.Replace(search, "'" + materialType + "/" + key + "'");
				}
			}
			return line;
		}
	}
}
