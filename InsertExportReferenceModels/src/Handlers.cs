/*
 * Provides the helper classes for exchanging model data through files, built on the Tekla
 * Structures API. Location keeps the coordinate offsets as project user properties: GetOffsetData
 * reads them, SetLocationValuesToUdas writes them, and the work-plane methods hand back the
 * previous transformation plane so that ChangeWorkPlane can restore it afterwards.
 * MaterialTypesHandler keeps a grade-to-type table in an XML file. CheckMaterials fills it through
 * HandleMaterialTypes and UpdateMaterialTypeFile. Profiles looks up profile names in the catalog
 * and writes them to Profiles.xml. LogHandling copies and scans a log file, and ReportHandler
 * creates an .xsr report from a .drv template.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using IfcModelCollaboration;
using System.Linq;

namespace InsertExportReferenceModels
{
    /// <summary>
    /// Converts offset values between the numbers stored in project user properties and the text
    /// shown to the user, and moves the model's current work plane. Every method works through the
    /// same model and work plane handler, which the constructor creates once per instance.
    /// </summary>
    class Location
    {
        private readonly Tekla.Structures.Model.Model currentModel;
        private readonly Tekla.Structures.Model.WorkPlaneHandler planeHandler;

        /// <summary>
        /// The fields of a new instance are always null, so both branches run. The handler is taken
        /// from the model created just before it, which makes the order of these two steps matter.
        /// </summary>
        internal Location()
        {
            if (currentModel == null)
            {
                currentModel = new Tekla.Structures.Model.Model();
            }
            if (planeHandler == null)
            {
                planeHandler = currentModel.GetWorkPlaneHandler();
            }
        }
        /// <summary>
        /// Reads the four stored values for the chosen coordinate space and returns them as text
        /// ready for display. The defaults below are overwritten, because GetOffsetData resets
        /// every output to 0 before it reads.
        /// </summary>
        internal void GetStoredLocationInformation(bool imp, out string oXtb, out string oYtb, out string oZtb, out string rtb, bool local)
        {
            double localX = Constants.DefaultDouble;
            double localY = Constants.DefaultDouble;
            double localZ = Constants.DefaultDouble;
            double localRot = Constants.DefaultDouble;

            GetOffsetData(out localX, out localY, out localZ, out localRot, local);

            TranslateLocationDoublesToStrings(imp, localX, localY, localZ, localRot, out oXtb, out oYtb, out oZtb, out rtb);

        }
        /// <summary>
        /// Each coordinate within 0.01 of Constants.DefaultDouble is shown as "0". Otherwise it is
        /// converted to the current imperial units when imp is true, or written with the invariant
        /// culture when it is false. For example, 1250.5 with imp false gives "1250.5" whatever the
        /// machine's culture.
        /// </summary>
        internal void TranslateLocationDoublesToStrings(bool imp, double oX, double oY, double oZ, double r,
            out string oX_tb, out string oY_tb, out string oZ_tb, out string r_tb)
        {
            // Treats a value as unset when it lies within 0.01 of the default, so the default
            // never appears as text.
            if (Math.Abs(oX - Constants.DefaultDouble) > 0.01)
            {
                string convertedUnits = "0";
                if (imp)
                {
                    // The result is whatever text the converter writes to its out value, because
                    // the return value of TryConvertFromMmToCurrentUnits is not checked here.
                    ConversionTool.UnitConverter uc = new ConversionTool.UnitConverter(true);
                    uc.TryConvertFromMmToCurrentUnits(oX, out convertedUnits);
                }
                else
                {
                    convertedUnits = oX.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                oX_tb = convertedUnits;
            }
            else
            {
                oX_tb = "0";
            }
            if (Math.Abs(oY - Constants.DefaultDouble) > 0.01)
            {
                string convertedUnits = "0";
                if (imp)
                {
                    ConversionTool.UnitConverter uc = new ConversionTool.UnitConverter(true);
                    uc.TryConvertFromMmToCurrentUnits(oY, out convertedUnits);
                }
                else
                {
                    convertedUnits = oY.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                oY_tb = convertedUnits;
            }
            else
            {
                oY_tb = "0";
            }
            if (Math.Abs(oZ - Constants.DefaultDouble) > 0.01)
            {
                string convertedUnits = "0";
                if (imp)
                {
                    ConversionTool.UnitConverter uc = new ConversionTool.UnitConverter(true);
                    uc.TryConvertFromMmToCurrentUnits(oZ, out convertedUnits);
                }
                else
                {
                    convertedUnits = oZ.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                oZ_tb = convertedUnits;
            }
            else
            {
                oZ_tb = "0";
            }
            // Rotation is an angle, so it is never unit-converted. It always goes out as
            // invariant-culture text, whatever the value of imp.
            if (Math.Abs(r - Constants.DefaultDouble) > 0.01)
            {
                r_tb = r.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                r_tb = "0";
            }
        }
        /// <summary>
        /// Parses the four text values and stores them as project user properties for the chosen
        /// space. The x, y and z values are stored in millimetres. When imp is true the text is
        /// converted from the current units; otherwise it is parsed directly.
        /// </summary>
        internal void SetLocationValuesToUdas(bool imp, string oXtb, string oYtb, string oZtb, string rtb, bool local)
        {
            double localX = 0;
            double localY = 0;
            double localZ = 0;
            double localRot = 0;

            // If any text fails to parse, nothing is stored, so the stored values stay as they
            // were.
            try
            {
                // Any failed conversion among the three returns at once, before any property is
                // written.
                if (imp)
                {
                    ConversionTool.UnitConverter uc = new ConversionTool.UnitConverter(true);
                    if (!uc.TryConvertFromCurrentUnitsToMm(oXtb, out localX) || !uc.TryConvertFromCurrentUnitsToMm(oYtb, out localY)
                        || !uc.TryConvertFromCurrentUnitsToMm(oZtb, out localZ))
                    {
                        return;
                    }
                    // When the text starts with a minus sign, the sign of the converted value is
                    // flipped after conversion. The stored value is therefore negated relative to
                    // what the converter returned.
                    if (oXtb.StartsWith("-"))
                    {
                        localX = -localX;
                    }
                    if (oYtb.StartsWith("-"))
                    {
                        localY = -localY;
                    }
                    if (oZtb.StartsWith("-"))
                    {
                        localZ = -localZ;
                    }
                }
                else
                {
                    // double.Parse without a culture argument uses the current culture, so the
                    // decimal separator follows the machine's settings.
                    // TranslateLocationDoublesToStrings writes with the invariant culture instead.
                    localX = double.Parse(oXtb);
                    localY = double.Parse(oYtb);
                    localZ = double.Parse(oZtb);
                }
                // The rotation is parsed in both branches, and a failure here also lands in the
                // catch, so nothing is stored.
                localRot = double.Parse(rtb);
            }
            catch { return; }

            // Brings the rotation towards the range from -360 to 360. 725 becomes 365 and then 5;
            // exactly 360 or -360 becomes 0; -400 becomes -40. A value such as -360.0000001 is
            // first snapped to 0 when it lies within Constants.Epsilon of -360.
            while (localRot > 360) { localRot -= 360; }
            if (Math.Abs(localRot - 360) < Constants.Epsilon || Math.Abs(localRot + 360) < Constants.Epsilon)
            {
                localRot = 0;
            }
            while (localRot < -360) { localRot += 360; }

            // The local space keeps x, y and z under the L_ keys but stores its rotation under
            // P_COORD_SPACE_Z_R. GetOffsetData reads the rotation from that same key for both
            // spaces.
            if (local)
            {
                currentModel.GetProjectInfo().SetUserProperty("L_COORD_SPACE_X", localX);
                currentModel.GetProjectInfo().SetUserProperty("L_COORD_SPACE_Y", localY);
                currentModel.GetProjectInfo().SetUserProperty("L_COORD_SPACE_Z", localZ);
                currentModel.GetProjectInfo().SetUserProperty("P_COORD_SPACE_Z_R", localRot);
            }
            else
            {
                // In the non-local space only the three coordinates are written; the rotation
                // property is left unchanged.
                currentModel.GetProjectInfo().SetUserProperty("P_COORD_SPACE_X", localX);
                currentModel.GetProjectInfo().SetUserProperty("P_COORD_SPACE_Y", localY);
                currentModel.GetProjectInfo().SetUserProperty("P_COORD_SPACE_Z", localZ);
            }
        }
        /// <summary>
        /// Re-expresses the current transformation plane in the coordinates it maps into. The
        /// current plane and its to-local matrix come back through the out parameters, so the
        /// caller can restore the plane later with ChangeWorkPlane.
        /// </summary>
        internal void SetModelOrigin(out Tekla.Structures.Model.TransformationPlane currentPlane, out Tekla.Structures.Geometry3d.Matrix currentMatrix)
        {
            currentPlane = planeHandler.GetCurrentTransformationPlane();
            currentMatrix = currentPlane.TransformationMatrixToLocal;
            // The origin and the unit points on the X and Y axes are mapped through the matrix.
            // Their differences from the mapped origin give the axis directions of the new
            // coordinate system.
            Tekla.Structures.Geometry3d.Point origoPoint = currentMatrix.Transform(new Tekla.Structures.Geometry3d.Point(0.0, 0.0, 0.0));
            Tekla.Structures.Geometry3d.Point xAxisPoint = currentMatrix.Transform(new Tekla.Structures.Geometry3d.Point(1.0, 0.0, 0.0));
            Tekla.Structures.Geometry3d.Point yAxisPoint = currentMatrix.Transform(new Tekla.Structures.Geometry3d.Point(0.0, 1.0, 0.0));
            Tekla.Structures.Geometry3d.Vector xav = new Tekla.Structures.Geometry3d.Vector(xAxisPoint.X - origoPoint.X, xAxisPoint.Y - origoPoint.Y, xAxisPoint.Z - origoPoint.Z);
            Tekla.Structures.Geometry3d.Vector yav = new Tekla.Structures.Geometry3d.Vector(yAxisPoint.X - origoPoint.X, yAxisPoint.Y - origoPoint.Y, yAxisPoint.Z - origoPoint.Z);
            Tekla.Structures.Model.TransformationPlane transformationPlane = new Tekla.Structures.Model.TransformationPlane(new Tekla.Structures.Geometry3d.CoordinateSystem(origoPoint, xav, yav));
            planeHandler.SetCurrentTransformationPlane(transformationPlane);
        }
        /// <summary>
        /// Sets a work plane whose origin is built from the stored offsets. The out values hold the
        /// plane and matrix that were current before SetModelOrigin ran, so they can be used to go
        /// back to it.
        /// </summary>
        internal bool SetProjectWorkPlane(out Tekla.Structures.Model.TransformationPlane currentPlane, out Tekla.Structures.Geometry3d.Matrix currentMatrix)
        {
            SetModelOrigin(out currentPlane, out currentMatrix);

            double xAxisX = 1;
            double xAxisY = 0;
            double oX = 0;
            double oY = 0;
            double oZ = 0;
            double lx = 0;
            double ly = 0;
            double lz = 0;
            double r = 0;
            double lr = 0;
            // With local true, the first call fills oX, oY, oZ and r from the L_ keys. The second
            // call fills lx, ly, lz and lr from the P_ keys.
            GetOffsetData(out oX, out oY, out oZ, out r, true);
            GetOffsetData(out lx, out ly, out lz, out lr, false);

            // Uses the matrix captured before the plane changed. For example, oX 1000, oY 500, oZ
            // 200 and lz 50 map the point (1000, 500, 150) through it.
            Tekla.Structures.Geometry3d.Point originPoint = currentMatrix.Transform(new Tekla.Structures.Geometry3d.Point(oX, oY, oZ - lz));
            Tekla.Structures.Geometry3d.Vector xv = new Tekla.Structures.Geometry3d.Vector(xAxisX, xAxisY, 0);
            // Turns xv by 90 degrees in the XY plane. With xv (1, 0, 0) this gives yv (0, 1, 0),
            // so the axes stay parallel to X and Y.
            Tekla.Structures.Geometry3d.Vector yv = new Tekla.Structures.Geometry3d.Vector(-xv.Y, xv.X, 0);

            Tekla.Structures.Model.TransformationPlane transformationPlane =
                    new Tekla.Structures.Model.TransformationPlane(
                        new Tekla.Structures.Geometry3d.CoordinateSystem(originPoint, xv, yv));
            planeHandler.SetCurrentTransformationPlane(transformationPlane);

            return true;
        }
        /// <summary>
        /// Commits after setting the plane, so the change takes effect in the open model. It
        /// returns true whenever the calls do not throw.
        /// </summary>
        internal bool ChangeWorkPlane(Tekla.Structures.Model.TransformationPlane plane)
        {
            planeHandler.SetCurrentTransformationPlane(plane);
            currentModel.CommitChanges();
            return true;
        }
        /// <summary>
        /// Every output is set to 0 before it is passed by ref, so a property that is never set in
        /// the project is read as 0. The rotation always comes from P_COORD_SPACE_Z_R, whichever
        /// space is chosen.
        /// </summary>
        internal void GetOffsetData(out double oX, out double oY, out double oZ, out double r, bool local)
        {
            oX = 0;
            oY = 0;
            oZ = 0;
            r = 0;

            if (local)
            {
                currentModel.GetProjectInfo().GetUserProperty("L_COORD_SPACE_X", ref oX);
                currentModel.GetProjectInfo().GetUserProperty("L_COORD_SPACE_Y", ref oY);
                currentModel.GetProjectInfo().GetUserProperty("L_COORD_SPACE_Z", ref oZ);
                currentModel.GetProjectInfo().GetUserProperty("P_COORD_SPACE_Z_R", ref r);
            }
            else
            {
                currentModel.GetProjectInfo().GetUserProperty("P_COORD_SPACE_X", ref oX);
                currentModel.GetProjectInfo().GetUserProperty("P_COORD_SPACE_Y", ref oY);
                currentModel.GetProjectInfo().GetUserProperty("P_COORD_SPACE_Z", ref oZ);
                currentModel.GetProjectInfo().GetUserProperty("P_COORD_SPACE_Z_R", ref r);
            }
        }
        /// <summary>
        /// Builds a one-row table for display. OffsetX to OffsetZ and Rotation come from the local
        /// L_ keys, and POffsetX to POffsetZ come from the P_ keys. Values smaller than 0.01 in
        /// magnitude are snapped to 0, so rounding noise shows as an exact zero.
        /// </summary>
        internal System.Data.DataTable GetOffsetInformation()
        {
            System.Data.DataColumn[] DataColumns = new System.Data.DataColumn[7];
            System.Data.DataTable offSets = new System.Data.DataTable("Offset");
            DataColumns[0] = offSets.Columns.Add("OffsetX", typeof(System.Double));
            DataColumns[1] = offSets.Columns.Add("OffsetY", typeof(System.Double));
            DataColumns[2] = offSets.Columns.Add("OffsetZ", typeof(System.Double));
            DataColumns[3] = offSets.Columns.Add("Rotation", typeof(System.Double));
            DataColumns[4] = offSets.Columns.Add("POffsetX", typeof(System.Double));
            DataColumns[5] = offSets.Columns.Add("POffsetY", typeof(System.Double));
            DataColumns[6] = offSets.Columns.Add("POffsetZ", typeof(System.Double));

            double x, y, z, r;
            GetOffsetData(out x, out y, out z, out r, true);
            // For example, an x of 0.004 becomes 0, while -0.02 is kept as it is.
            if (Math.Abs(x) < 0.01) { x = 0; }
            if (Math.Abs(y) < 0.01) { y = 0; }
            if (Math.Abs(z) < 0.01) { z = 0; }
            if (Math.Abs(r) < 0.01) { r = 0; }

            double lx, ly, lz, lr;
            GetOffsetData(out lx, out ly, out lz, out lr, false);
            if (Math.Abs(lx) < 0.01) { lx = 0; }
            if (Math.Abs(ly) < 0.01) { ly = 0; }
            if (Math.Abs(lz) < 0.01) { lz = 0; }
            if (Math.Abs(lr) < 0.01) { lr = 0; }

            // The rotation is stored negated, so a stored 30 shows as -30. The table has no column
            // for lr.
            offSets.Rows.Add(x, y, z, -r, lx, ly, lz);
            return offSets;
        }
    }
    /// <summary>
    /// Writes object lists and checks log files produced during a file exchange.
    /// </summary>
    public class LogHandling
    {
        /// <summary>
        /// Creates or overwrites objectListFile with the title line followed by one "GUID:" line
        /// for each entry.
        /// </summary>
        internal void CreateObjectList(string objectListFile, List<string> brepErrors, string title)
        {
            using (StreamWriter sw = new StreamWriter(objectListFile))
            {
                sw.WriteLine(title);

                foreach (String item in brepErrors)
                {
                    string guid = item;
                    // Only entries of exactly 36 characters get the "ID" prefix, giving lines such
                    // as "GUID:ID" followed by the 36 characters. Entries of any other length are
                    // written as they are.
                    if (item.Length == 36)
                    {
                        guid = "ID" + item;
                    }

                    sw.WriteLine("GUID:" + guid);
                }
            }
        }
        /// <summary>
        /// Returns false only when the log exists and FindErrors reports errors; in that case the
        /// log is also shown with DisplayReport. A missing log gives true.
        /// </summary>
        internal bool HandleLog(string fileName, string tobezipped, string exportFolder)
        {
            string sourceFile;
            CopyLogIfExists(fileName, tobezipped, exportFolder, out sourceFile);

            // The result of CopyLogIfExists is not checked. sourceFile holds the source path
            // whenever the log exists, so the scan still runs after a failed copy.
            if (!string.IsNullOrEmpty(sourceFile))
            {
                if (FindErrors(sourceFile))
                {
                    Tekla.Structures.Model.Operations.Operation.DisplayReport(sourceFile);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The first line starting with "* Errors:" ends the scan. A log that cannot be opened or
        /// read is also reported as having errors.
        /// </summary>
        bool FindErrors(string logfile)
        {
            bool foundErrors = false;
            try
            {
                using (StreamReader sr = new StreamReader(logfile))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (line.StartsWith("* Errors:"))
                        {
                            foundErrors = true;
                            break;
                        }
                    }
                }
            }
            catch
            {
                foundErrors = true;
            }
            return foundErrors;
        }
        /// <summary>
        /// Copy log if exists -file to destFolder.
        /// </summary>
        /// <param name="fileName">Filename withot extension.</param>
        /// <param name="thefolder">Source folder.</param>
        /// <param name="destFolder">Folder to where the log file is moved.</param>
        bool CopyLogIfExists(string fileName, string thefolder, string destFolder, out string logFile)
        {

            // The log path is returned only when the file exists, so a missing log is not taken
            // for one with errors.
            logFile = thefolder + @"\" + fileName + ".log";
            if (File.Exists(logFile))
            {
                try
                {
                    FileInfo fi = new FileInfo(logFile);

                    // Copies to destFolder under the same file name, overwriting any file already
                    // there. Any exception makes the method return false, with logFile still
                    // holding the source path.
                    File.Copy(logFile, destFolder + @"\" + fi.Name, true);
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                // An empty path tells HandleLog to skip the error scan.
                logFile = string.Empty;
            }
            return true;
        }
    }

    /// <summary>
    /// Keeps a grade-to-type table in an XML file. It decides which grades have no known type, so
    /// the caller can ask for them, and saves the types that are known.
    /// </summary>
    public class MaterialTypesHandler
    {
        /// <summary>
        /// Each entry in materials is either "type/grade" or "/grade". For example, "STEEL/S355"
        /// maps S355 to STEEL, while "/C30" marks C30 as a grade whose type must come from the file
        /// or the user. Grades still unknown after the file is read end up in gradeList, with
        /// showDialog set to true.
        /// </summary>
        internal bool CheckMaterials(string path, List<string> materials, ref string materialTypesFile,
    out Dictionary<string, string> materialTypesDic, out System.Data.DataTable materialTypesTable,
    out Dictionary<string, string> savedMaterialTypes, out List<string> gradeList, out bool showDialog)
        {
            // When no file is given, it falls back to MissingMaterialTypes.xml in path, which is
            // the file that IncludeMaterialTypes copies from.
            if (materialTypesFile == null || string.IsNullOrEmpty(materialTypesFile))
            {
                materialTypesFile = path + @"\MissingMaterialTypes.xml";
            }
            List<string> skipList = new List<string>();
            materialTypesDic = new Dictionary<string, string>();
            materialTypesTable = new System.Data.DataTable();
            savedMaterialTypes = new Dictionary<string, string>();
            materialTypesTable.TableName = "MaterialTypes";
            // Grade is the primary key, so Rows.Find and Rows.Contains look rows up by grade, and
            // a grade can appear only once.
            System.Data.DataColumn primaryKey = new System.Data.DataColumn("Grade", typeof(string));
            materialTypesTable.Columns.Add(primaryKey);
            materialTypesTable.Columns.Add("Type", typeof(string));
            System.Data.DataColumn[] pkArray = new System.Data.DataColumn[1];
            pkArray[0] = primaryKey;
            materialTypesTable.PrimaryKey = pkArray;
            gradeList = new List<string>();
            showDialog = false;
            foreach (string material in materials)
            {
                // Only the text after the slash is trimmed before it goes into the skip list, and
                // duplicates are dropped. A bare "/" adds nothing.
                if (material.StartsWith("/"))
                {
                    string newms = material.Remove(0, 1);
                    if (!string.IsNullOrEmpty(newms))
                    {
                        if (!skipList.Contains(newms.Trim()))
                        {
                            skipList.Add(newms.Trim());
                        }
                    }
                }
                else
                {
                    // An entry not starting with '/' must contain a '/' so that gradeType[1]
                    // exists. Only the first two parts are used. If a grade repeats, the first
                    // type given for it is kept.
                    string[] gradeType = material.Split('/');
                    if (!materialTypesDic.ContainsKey(gradeType[1]))
                    {
                        materialTypesDic.Add(gradeType[1], gradeType[0]);
                    }
                }
            }
            // The file is read only when some grade lacks a type. Without such grades the table
            // holds only the grades from materials, and the write below replaces the file with
            // them.
            if (skipList.Count > 0)
            {
                if (!HandleMaterialTypes(skipList, materialTypesFile, ref materialTypesTable, out savedMaterialTypes, out gradeList, out showDialog))
                {
                    return false;
                }
            }
            // Writes the file and merges the saved types into materialTypesDic, which the caller
            // receives through its out parameter.
            UpdateMaterialTypeFile(materialTypesFile, savedMaterialTypes, materialTypesDic, materialTypesTable);

            return true;
        }
        /// <summary>
        /// Adds every grade from materialTypesDic that is not already a row, writes the whole table
        /// to the XML file, and then adds the saved types to materialTypesDic. Rows loaded from the
        /// file are kept, so the file grows with each run.
        /// </summary>
        internal bool UpdateMaterialTypeFile(string materialTypesFile, Dictionary<string, string> savedMaterialTypes, Dictionary<string, string> materialTypesDic, System.Data.DataTable materialTypesTable)
        {
            foreach (string grade in materialTypesDic.Keys)
            {
                if (!string.IsNullOrEmpty(grade))
                {
                    string type;
                    materialTypesDic.TryGetValue(grade, out type);
                    // A grade already in the table keeps its existing type; a newer type for it
                    // from materialTypesDic is not written.
                    if (!materialTypesTable.Rows.Contains(grade))
                    {
                        materialTypesTable.Rows.Add(grade, type);
                    }
                }
            }

            XmlHandler xmlhandler = new XmlHandler();

            // The write happens before the merge below. The saved types came from this table, so
            // they are already in the file, and the merge only affects the dictionary.
            xmlhandler.WriteDataTableToXml(materialTypesFile, materialTypesTable);

            // The dictionary is the same object the caller passed in, so the caller sees these
            // added grades.
            foreach (string grade in savedMaterialTypes.Keys)
            {
                if (!string.IsNullOrEmpty(grade))
                {
                    string type;
                    savedMaterialTypes.TryGetValue(grade, out type);
                    if (!materialTypesDic.ContainsKey(grade))
                    {
                        materialTypesDic.Add(grade, type);
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Copy MissingMaterialtypes.xml to Materials.xml in exportFolder
        /// </summary>
        internal bool IncludeMaterialTypes(string fromFolder, string toFolder)
        {
            // Returns false when there is nothing to copy.
            string source = fromFolder + @"\MissingMaterialTypes.xml";
            if (!File.Exists(source))
            {
                return false;
            }
            string target = toFolder + @"\Materials.xml";
            try
            {
                // File.Copy without overwrite throws when Materials.xml already exists, so an
                // existing target makes the method return false.
                File.Copy(source, target);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Loads the existing file into the table the caller passed in, then sorts each grade
        /// without a type into one of two groups: grades found in the table go to
        /// savedMaterialTypes, and grades not found go to gradeList. The method returns true after
        /// the loop.
        /// </summary>
        bool HandleMaterialTypes(IEnumerable<string> missingMaterialTypes, string materialTypesFile,
    ref System.Data.DataTable materialTypesTable,
     out Dictionary<string, string> savedMaterialTypes, out List<string> gradeList, out bool showDialog)
        {
            showDialog = false;
            savedMaterialTypes = new Dictionary<string, string>();
            gradeList = new List<string>();

            // Without the file, the table stays as CheckMaterials built it, so every grade ends up
            // in gradeList.
            if (File.Exists(materialTypesFile))
            {
                XmlHandler xmlhandler = new XmlHandler();
                xmlhandler.ReadXmlToDataTable(materialTypesFile, ref materialTypesTable);
            }
            foreach (string ms in missingMaterialTypes)
            {
                // Find uses the Grade primary key. For example, with C30 saved as CONCRETE, the
                // pair C30 and CONCRETE is added to savedMaterialTypes.
                System.Data.DataRow r = materialTypesTable.Rows.Find(ms);
                if (r != null)
                {
                    if (!savedMaterialTypes.ContainsKey(r["Grade"].ToString()))
                    {
                        savedMaterialTypes.Add(r["Grade"].ToString(), r["Type"].ToString());
                    }
                }
                else
                {
                    // A single unknown grade is enough to ask for the dialog. Each unknown grade
                    // is listed once.
                    showDialog = true;
                    if (!gradeList.Contains(ms))
                    {
                        gradeList.Add(ms);
                    }
                }
            }
            return true;
        }
    }
    /// <summary>
    /// Looks up the requested profile names in the catalog and records each with a profile type and
    /// subtype in Profiles.xml. With parametrics, it also records one table of parameters for each
    /// library profile.
    /// </summary>
    public class Profiles
    {
        /// <summary>
        /// These label keys are written as profile type or subtype values in place of short type
        /// codes.
        /// </summary>
        const string Circular = "albl_Circular";
        const string CircularHollowSection = "albl_Circular_hollow_section";
        const string ColdRolled = "albl_Cold_formed";
        const string Elliptical = "albl_Elliptical";
        const string Rectangle = "albl_Rectangle";
        const string RectangleHollowSection = "albl_Rectangular_hollow_section";
        const string Welded = "albl_Welded";

        const string ProfilesDotXml = "Profiles.xml";

        /// <summary>Store all profiles in Profiles.xml.</summary>
        /// <param name="folder">Export/Import folder.</param>
        /// <param name="profiles">Profile list.</param>
        /// <param name="parametrics">If parametric profiles should be handled too.</param>
        internal bool StoreProfilesInformation(string folder, List<string> profiles, out Errors errors, bool parametrics = false)
        {
            // Only the instance created by EnumerateProfileItems comes back to the caller; this
            // one is replaced there.
            errors = new Errors();

            System.Data.DataSet ds = new System.Data.DataSet();
            System.Data.DataTable dtProfiles = CreateTable();

            // If the catalog is not connected, the table stays empty, and a Profiles.xml with no
            // rows is still written.
            EnumerateProfileItems(profiles, ref dtProfiles, ref ds, parametrics, out errors);

            string file = folder + @"\" + ProfilesDotXml;

            XmlHandler xmlhandler = new XmlHandler();
            // With parametrics, the profile table is written together with every parameter table
            // in one data set; otherwise only the profile table is written.
            if (parametrics)
            {
                ds.Tables.Add(dtProfiles);

                return xmlhandler.WriteDataSetToXml(file, ds);
            }

            return xmlhandler.WriteDataTableToXml(file, dtProfiles);
        }
        /// <summary>
        /// ProfileName is the primary key, so adding the same name twice throws. The enumerators
        /// check listedProfiles before each add to avoid this.
        /// </summary>
        System.Data.DataTable CreateTable()
        {
            System.Data.DataTable dtProfiles = new System.Data.DataTable("Profiles");
            System.Data.DataColumn[] dtPKarray = new System.Data.DataColumn[1];
            System.Data.DataColumn profileName = new System.Data.DataColumn();
            profileName.ColumnName = "ProfileName";
            profileName.DataType = System.Type.GetType("System.String");
            dtProfiles.Columns.Add(profileName);
            dtPKarray[0] = profileName;
            dtProfiles.Columns.Add("ProfileSubType", typeof(string));
            dtProfiles.Columns.Add("ProfileType", typeof(string));
            dtProfiles.PrimaryKey = dtPKarray;

            return dtProfiles;
        }
        /// <summary>
        /// Library profiles are enumerated first. Their names are then passed on, so the parametric
        /// pass does not add them again.
        /// </summary>
        void EnumerateProfileItems(List<string> profiles, ref System.Data.DataTable profilesDataTable, ref System.Data.DataSet dataSet, bool parametrics, out Errors errors)
        {
            errors = new Errors();
            if (catalogHandler.GetConnectionStatus())
            {
                List<string> listedProfiles;
                profilesDataTable = EnumerateLibraryProfileItems(profilesDataTable, profiles, out listedProfiles, ref dataSet, parametrics, ref errors);

                profilesDataTable = EnumerateParametricProfileItems(profilesDataTable, profiles, listedProfiles, out listedProfiles, ref errors);
            }
        }
        /// <summary>
        /// Matches catalog library profiles against the requested names in upper case. Matching is
        /// exact, so a catalog name is found only if it equals the upper-case form of a requested
        /// name. A failure on one catalog item is traced, and enumeration goes on.
        /// </summary>
        System.Data.DataTable EnumerateLibraryProfileItems(System.Data.DataTable profilesDataTable, List<string> profilesIn, out List<string> listedProfiles, ref System.Data.DataSet dataSet, bool parametrics, ref Errors errors)
        {
            List<string> profiles = new List<string>();
            foreach (string profile in profilesIn)
            {
                profiles.Add(profile.ToUpper());
            }

            listedProfiles = new List<string>();

            Tekla.Structures.Catalogs.ProfileItemEnumerator profileItemEnumerator = catalogHandler.GetLibraryProfileItems();
            while (profileItemEnumerator.MoveNext())
            {
                Tekla.Structures.Catalogs.ProfileItem profileItem = profileItemEnumerator.Current;
                Tekla.Structures.Catalogs.LibraryProfileItem libraryProfileItem = profileItem as Tekla.Structures.Catalogs.LibraryProfileItem;
                try
                {
                    if (libraryProfileItem != null)
                    {
                        string profileType = profileItem.ProfileItemType.ToString();
                        string pisubt = profileItem.ProfileItemSubType.ToString();
                        string profileName = libraryProfileItem.ProfileName;
                        string subType = string.Empty;
                        if (profiles.Contains(profileName))
                        {
                            // User-defined and user-parametric profiles use their own name as the
                            // type. Other profiles are mapped through GetProfileSubType, which
                            // also sets subType.
                            if (profileType == "PROFILE_USER_PARAMETRIC" || profileType == "PROFILE_USER_DEFINED")
                            {
                                profileType = profileName;
                            }
                            else
                            {
                                profileType = GetProfileSubType(pisubt, out subType);
                            }
                            // Listing a name only once keeps both the ProfileName key and the data
                            // set's table names unique.
                            if (!listedProfiles.Contains(profileName))
                            {
                                profilesDataTable.Rows.Add(profileName, subType, profileType);
                                listedProfiles.Add(profileName);
                                if (parametrics)
                                {
                                    // One table per profile, named after it, holding the Symbol
                                    // and Value of each catalog parameter.
                                    System.Data.DataTable parameterTable = CreateParametricDataTable(profileName);
                                    foreach (Tekla.Structures.Catalogs.ProfileItemParameter par in profileItem.aProfileItemParameters)
                                    {
                                        parameterTable.Rows.Add(par.Symbol, par.Value);
                                    }
                                    dataSet.Tables.Add(parameterTable);
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    Trace.Write(exc);
                }
            }
            return profilesDataTable;
        }
        /// <summary>
        /// Matches each requested name, in upper case, against the prefix of each parametric
        /// catalog item. For example, the prefix "PL" picks up "pl10*200" as "PL10*200".
        /// listedProfiles is the same list that was passed in, so names added here stay listed too.
        /// A name matching several prefixes is kept with the first item enumerated.
        /// </summary>
        System.Data.DataTable EnumerateParametricProfileItems(System.Data.DataTable profilesDataTable, List<string> profiles, List<string> listedProfilesIn, out List<string> listedProfiles, ref Errors errors)
        {
            listedProfiles = listedProfilesIn;
            Tekla.Structures.Catalogs.ProfileItemEnumerator profileItemEnumerator = catalogHandler.GetParametricProfileItems();
            while (profileItemEnumerator.MoveNext())
            {
                Tekla.Structures.Catalogs.ProfileItem profileItem = profileItemEnumerator.Current;
                if (profileItem != null)
                {
                    Tekla.Structures.Catalogs.ParametricProfileItem parametricProfileItem = profileItem as Tekla.Structures.Catalogs.ParametricProfileItem;
                    try
                    {
                        if (parametricProfileItem != null)
                        {
                            string profileType = profileItem.ProfileItemType.ToString();
                            string pisubt = profileItem.ProfileItemSubType.ToString();
                            string pref = parametricProfileItem.ProfilePrefix;
                            string subType = string.Empty;
                            // Both the type and the subtype are computed once per catalog item and
                            // reused for every requested name matching its prefix.
                            if (profileType == "PROFILE_USER_PARAMETRIC" || profileType == "PROFILE_USER_DEFINED")
                            {
                                profileType = pref;
                            }
                            else
                            {
                                profileType = GetProfileSubType(pisubt, out subType);
                            }
                            foreach (string prof in profiles)
                            {
                                string profileItemName = prof.ToUpper();
                                if (profileItemName.StartsWith(pref))
                                {
                                    if (!listedProfiles.Contains(profileItemName))
                                    {
                                        // Plates are recorded with the Rectangle label and no
                                        // subtype, instead of the "PL" type the mapping gives. A
                                        // failed add is traced, and the loop moves on to the next
                                        // name.
                                        if (pisubt == "PROFILE_PL_DEFAULT")
                                        {
                                            try
                                            {
                                                profilesDataTable.Rows.Add(profileItemName, string.Empty, Rectangle);
                                                listedProfiles.Add(profileItemName);
                                                continue;
                                            }
                                            catch (Exception exc)
                                            {
                                                Trace.Write(exc);
                                                continue;
                                            }
                                        }
                                        profilesDataTable.Rows.Add(profileItemName, subType, profileType);
                                        listedProfiles.Add(profileItemName);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        Trace.Write(exc);
                    }

                }
            }
            return profilesDataTable;
        }
        /// <summary>
        /// Maps a catalog subtype string to a short type code, or to a label key, which callers use
        /// as ProfileType. A few cases also set subType: "PROFILE_U_COLD_ROLLED" gives "U" with
        /// subType ColdRolled. A string not listed comes back unchanged, with an empty subType.
        /// </summary>
        string GetProfileSubType(string profileSubType, out string subType)
        {
            var result = profileSubType;
            subType = string.Empty;
            switch (profileSubType)
            {
                case "PROFILE_BF_DEFAULT":
                    result = "BF";
                    break;
                case "PROFILE_C_COLD_ROLLED":
                    result = "C";
                    subType = ColdRolled;
                    break;
                case "PROFILE_C_HOT_ROLLED":
                    result = "C";
                    subType = string.Empty;
                    break;
                case "PROFILE_CC_NOT_SYMMETRICAL":
                    result = "CC2";
                    break;
                case "PROFILE_CC_SYMMETRICAL":
                    result = "CC";
                    break;
                case "PROFILE_CU_SYMMETRICAL":
                    result = "CU";
                    break;
                case "PROFILE_CW_SYMMETRICA":
                    result = "CW";
                    break;
                case "PROFILE_D_CIRCULAR":
                    result = Circular;
                    subType = string.Empty;
                    break;
                case "PROFILE_D_ELLIPTICAL":
                    result = Elliptical;
                    subType = string.Empty;
                    break;
                case "PROFILE_EB_SYMMETRICAL":
                    result = "EB";
                    break;
                case "PROFILE_EC_SYMMETRICAL":
                    result = "EC";
                    break;
                case "PROFILE_ED_DEFAULT":
                    result = "ED";
                    break;
                case "PROFILE_EE_DEFAULT":
                    result = "EE";
                    break;
                case "PROFILE_EF_DEFAULT":
                    result = "EF";
                    break;
                case "PROFILE_EW_DEFAULT":
                    result = "EW";
                    break;
                case "PROFILE_EZ_DEFAULT":
                    result = "EZ";
                    break;
                case "PROFILE_HK_SYMMETRICAL":
                    result = "HK";
                    break;
                case "PROFILE_HQ_CENTERED":
                    result = "Q";
                    subType = Welded;
                    break;
                case "PROFILE_I_HOT_ROLLED":
                    result = "I";
                    break;
                case "PROFILE_I_WELDED_SYMMETRICAL":
                    result = "I";
                    subType = Welded;
                    break;
                case "PROFILE_I_WELDED_SYMMETRICAL2":
                    result = "I2";
                    subType = Welded;
                    break;
                case "PROFILE_L_HOT_ROLLED":
                    result = "L";
                    break;
                case "PROFILE_P_RECTANGULAR":
                    result = RectangleHollowSection;
                    subType = string.Empty;
                    break;
                case "PROFILE_PD_CIRCULAR":
                    result = CircularHollowSection;
                    subType = string.Empty;
                    break;
                case "PROFILE_PL_DEFAULT":
                    result = "PL";
                    break;
                case "PROFILE_P_SQUARE":
                    result = RectangleHollowSection;
                    subType = string.Empty;
                    break;
                case "PROFILE_RCL_DEFAULT":
                    result = "RCL";
                    break;
                case "PROFILE_RCDL_SYMMETRICAL":
                    result = "RCDL";
                    break;
                case "PROFILE_RCDX_SYMMETRICAL":
                    result = "RCDX";
                    break;
                case "PROFILE_RCX_DEFAULT":
                    result = "RCX";
                    break;
                case "PROFILE_RCXX_DEFAULT":
                    result = "RCXX";
                    break;
                case "PROFILE_SPD_CIRCULAR":
                    result = "SPD";
                    break;
                case "PROFILE_SPD_ELLIPTICAL":
                    result = "SPD";
                    subType = Elliptical;
                    break;
                case "PROFILE_T_HOT_ROLLED":
                    result = "T";
                    break;
                case "PROFILE_T_PARAMETRIC":
                    result = "T";
                    break;
                case "PROFILE_U_COLD_ROLLED":
                    result = "U";
                    subType = ColdRolled;
                    break;
                case "PROFILE_U_HOT_ROLLED":
                    result = "U";
                    break;
                case "PROFILE_Z_COLD_ROLLED":
                    result = "Z";
                    subType = ColdRolled;
                    break;
                case "PROFILE_ZZ_SYMMETRICAL":
                    result = "ZZ";
                    break;
            }
            return result;
        }
        /// <summary>
        /// Key holds the parameter symbol and Value its numeric value.
        /// </summary>
        System.Data.DataTable CreateParametricDataTable(string name)
        {
            System.Data.DataTable parametricProfile = new System.Data.DataTable(name);
            parametricProfile.Columns.Add("Key", typeof(string));
            parametricProfile.Columns.Add("Value", typeof(double));
            return parametricProfile;
        }

        /// <summary>
        /// Shared by the library and parametric enumerations. Its connection status is checked
        /// once, in EnumerateProfileItems, before either enumeration runs.
        /// </summary>
        Tekla.Structures.Catalogs.CatalogHandler catalogHandler = new Tekla.Structures.Catalogs.CatalogHandler();

    }
    class ReportHandler
    {
        /// <summary>
        /// Creates an .xsr report with the attribute template, either from all objects or from the
        /// selected ones. Returns false when the template cannot be put in place or report creation
        /// fails.
        /// </summary>
        public bool CreateDrvReport(bool all, string file)
        {
            string drvName = "dgn_attribute_info_file.drv";

            Tekla.Structures.Model.Model currentModel = new Tekla.Structures.Model.Model();
            string RptInModel = currentModel.GetInfo().ModelPath + @"\" + drvName + ".rpt";
            // The template is taken from the model folder. When it is missing there, it is copied
            // from the application's startup folder, and a failed copy stops the report.
            if (!File.Exists(RptInModel))
            {
                string RptInDrivers = Application.StartupPath + @"\" + drvName + ".rpt";

                try
                {
                    System.IO.File.Copy(RptInDrivers, RptInModel);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            // The caller passes the report path without an extension. For example, "C:\out\attrs"
            // becomes "C:\out\attrs.xsr".
            file += ".xsr";
            if (all)
            {
                if (!Tekla.Structures.Model.Operations.Operation.CreateReportFromAll(drvName, file, string.Empty, string.Empty, string.Empty))
                {
                    return false;
                }
            }
            else
            {
                if (!Tekla.Structures.Model.Operations.Operation.CreateReportFromSelected(drvName, file, string.Empty, string.Empty, string.Empty))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
