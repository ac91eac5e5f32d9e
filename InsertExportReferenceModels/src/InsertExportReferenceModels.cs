using IfcModelCollaboration;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Tekla.Structures;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;

namespace InsertExportReferenceModels
{
    /// <summary>
    /// Public entry point. Each method creates a new helper instance, so no state is kept between
    /// calls; helpers that create a Model connect to the currently open model.
    /// </summary>
    public class InsertExportReferenceModels
    {
        /// <summary>
        /// Method creates a model file of choice
        /// </summary>
        /// <param name="modelFormat">Format of the model</param>
        /// <param name="folder">Folder were the model is saved</param>
        /// <param name="exportContent">Parts that should be exported</param>
        /// <param name="dictionaryNameListOfObjects">Dictionary between names and Lists of Identifiers</param>
        /// <param name="keepExisting">If true old files will be kept</param>
        /// <param name="standardFile">Standard File where material definitions are</param>
        /// <param name="attributes">Extra attributes to be exported</param>
        /// <param name="filter">Filter used</param>
        /// <param name="instanceGuid">Needed if using a filter file (reading one bye) otherwise empty</param>
        /// <param name="errorInfo">Possible errors as outputs</param>
        /// <returns>List of names of file that couldn't be saved</returns>
        public List<string> Export(ExportModels.ModelFormat modelFormat, string folder, ExportContentOptions exportContent, Dictionary<string, List<Identifier>> dictionaryNameListOfObjects, bool keepExisting, string standardFile, Dictionary<string, string> attributes, string filter, ref string instanceGuid, bool drv, out string extension, ref string errorInfo)
        {
            // extension is set before any early return, so callers always get at least an empty
            // string.
            extension = String.Empty;

            // Validation failures return null rather than an empty list, so callers can tell a
            // setup failure from a run in which every name failed or none did.
            if (String.IsNullOrEmpty(folder) || dictionaryNameListOfObjects == null || dictionaryNameListOfObjects.Count == 0)
            {
                errorInfo = errorInfo + "Export folder or content data error" + Environment.NewLine;
                return null;
            }
            // The target folder is created here if missing, because the export helpers move their
            // results into it.
            if (!HandleDirectory(folder))
            {
                errorInfo = errorInfo + "Folder creation failed " + folder + Environment.NewLine;
                return null;
            }
            ExportModels m = new ExportModels();
            // errorInfo is passed by reference so messages from the export are appended to what
            // the caller already holds.
            return m.CreateModels(modelFormat, folder, exportContent, dictionaryNameListOfObjects, keepExisting, standardFile, attributes, filter, ref instanceGuid, drv, out extension, ref errorInfo);
        }
        /// <summary>
        /// Method creates an SDNF File
        /// </summary>
        /// <param name="folder">Export folder</param>
        /// <param name="dictionaryNameListOfObjects">Dictionary between names and Lists of Identifiers</param>
        /// <param name="keepExisting">If true old files will be kept</param>
        public List<string> ExportSdnf(string folder, Dictionary<string, List<Identifier>> dictionaryNameListOfObjects, bool keepExisting)
        {
            // Unlike Export, this returns null without writing any error text.
            if (String.IsNullOrEmpty(folder) || dictionaryNameListOfObjects == null || dictionaryNameListOfObjects.Count == 0)
            {
                return null;
            }
            if (!HandleDirectory(folder))
            {
                return null;
            }
            ExportSDNF m = new ExportSDNF();
            return m.CreateSDNFFiles(folder, dictionaryNameListOfObjects, keepExisting);
        }
        /// <summary>
        /// Method fixes coordinates and material names of given ifc model
        /// </summary>
        /// <param name="folder">Export folder</param>
        /// <param name="materialTypesDic">Material and materialType dictionary</param>
        /// <returns>False if something fails</returns>
        public bool FixIfcModel(string folder, Dictionary<string, string> materialTypesDic)
        {
            FixIfcModel f = new FixIfcModel();
            return f.FixIfcCoordinatesAndMaterials(folder, materialTypesDic);
        }
        /// <summary>
        /// Method checks that all gets have materialTypes and if not materialTypeSelection window will be shown
        /// </summary>
        /// <param name="path">Path of TS model folder</param>
        /// <param name="materials">List of materials used in the model</param>
        /// <param name="materialTypesFile">File where materialTypes are found</param>
        /// <param name="materialTypesDic">Dictionary between materials and materialTypes</param>
        /// <param name="materialTypesTable">Table containing material and materialType information</param>
        /// <param name="savedMaterialTypes">Material and materialType dictionary that are saved to hard disk</param>
        /// <param name="gradeList">List of possible Material Type values</param>
        /// <param name="showDialog">True if user needs to check values</param>
        /// <returns>False if something fails</returns>
        public bool CheckMaterials(string path, List<string> materials, ref string materialTypesFile, out Dictionary<string, string> materialTypesDic, out DataTable materialTypesTable, out Dictionary<string, string> savedMaterialTypes, out List<string> gradeList, out bool showDialog)
        {
            MaterialTypesHandler m = new MaterialTypesHandler();
            return m.CheckMaterials(path, materials, ref materialTypesFile, out materialTypesDic, out materialTypesTable, out savedMaterialTypes, out gradeList, out showDialog);
        }
        /// <summary>
        /// Method copies wanted materialType file from one folder to another
        /// </summary>
        /// <param name="fromFolder">Folder from where files are copied</param>
        /// <param name="toFolder">Folder where fiels are copied</param>
        /// <returns>False if something fails</returns>
        public bool IncludeMaterialTypes(string fromFolder, string toFolder)
        {
            MaterialTypesHandler m = new MaterialTypesHandler();
            return m.IncludeMaterialTypes(fromFolder, toFolder);
        }
        /// <summary>
        /// Method stores information of used profiles
        /// </summary>
        /// <param name="folder">Folder where files are stored</param>
        /// <param name="profileList">List of profiles</param>
        /// <param name="errors">Errors occurred results might be wrong</param>
        /// <param name="parametrics">Ixs,Iys, Izs and Js might be calculated</param>
        /// <returns>False if something fails</returns>
        public bool StoreProfilesInformation(string folder, List<string> profileList, out Errors errors, bool parametrics = false)
        {
            // errors is assigned before the call because it is an out parameter; the call assigns
            // it again.
            errors = new Errors();
            Profiles p = new Profiles();
            // parametrics defaults to false, so callers that leave it out do not request the Ixs,
            // Iys, Izs and J values.
            return p.StoreProfilesInformation(folder, profileList, out errors, parametrics);
        }
        /// <summary>
        /// Method creates new log file from ifc export log with names that are listed in <paramref name="fileName"/> file 
        /// </summary>
        /// <param name="fileName">List of names</param>
        /// <param name="folder">Folder where produced log files are saved</param>
        /// <param name="tempFolder">Folder where the ifc export log is </param>
        /// <returns>False if something goes wrong</returns>
        public bool HandleLog(string fileName, string folder, string tempFolder)
        {
            LogHandling l = new LogHandling();
            return l.HandleLog(fileName, folder, tempFolder);
        }
        /// <summary>
        /// Method Creates Object List if there are conversion errors
        /// </summary>
        /// <param name="objectListFile">File where BREP errors are intended to be saved</param>
        /// <param name="brepErrors">List of errors to be saved</param>
        /// <param name="title">Title used in reporting</param>
        public void CreateObjectList(string objectListFile, List<string> brepErrors, string title)
        {
            LogHandling l = new LogHandling();
            l.CreateObjectList(objectListFile, brepErrors, title);
        }
        /// <summary>
        /// Method stores materialTypes to hard disc
        /// </summary>
        /// <param name="materialTypesFile"> Default filepath</param>
        /// <param name="savedMaterialTypes">Material and materialType dictionary that are saved to hard disk</param>
        /// <param name="materialTypesDic">Material and materialType dictionary created from the data table</param>
        /// <param name="materialTypesTable">Table containing material and materialType information</param>
        /// <returns>False if something fails</returns>
        public bool UpdateMaterialTypeFile(string materialTypesFile, Dictionary<string, string> savedMaterialTypes, Dictionary<string, string> materialTypesDic, DataTable materialTypesTable)
        {
            MaterialTypesHandler m = new MaterialTypesHandler();
            return m.UpdateMaterialTypeFile(materialTypesFile, savedMaterialTypes, materialTypesDic, materialTypesTable);
        }
        /// <summary>
        /// Method Get Stored location information from UDA data stored from origin model
        /// </summary>
        /// <param name="imp">True if import origin</param>
        /// <param name="oX_tb">X-Coordinate as output</param>
        /// <param name="oY_tb">Y-Coordinate as output</param>
        /// <param name="oZ_tb">Z-Coordinate as output</param>
        /// <param name="r_tb">Rotation as output</param>
        /// <param name="local">Local or not</param>
        public void GetStoredLocationInformation(bool imp, out string oX_tb, out string oY_tb, out string oZ_tb, out string r_tb, bool local)
        {
            Location l = new Location();
            l.GetStoredLocationInformation(imp, out oX_tb, out oY_tb, out oZ_tb, out r_tb, local);
        }
        /// <summary>
        /// Method set location information to UDA data in model
        /// </summary>
        /// <param name="imp">True if import origin</param>
        /// <param name="oX_tb">X-Coordinate</param>
        /// <param name="oY_tb">Y-Coordinate</param>
        /// <param name="oZ_tb">Z-Coordinate</param>
        /// <param name="r_tb">Rotation</param>
        /// <param name="local">Local or not</param>
        public void SetLocationValuesToUdas(bool imp, string oX_tb, string oY_tb, string oZ_tb, string r_tb, bool local)
        {
            Location l = new Location();
            l.SetLocationValuesToUdas(imp, oX_tb, oY_tb, oZ_tb, r_tb, local);
        }
        /// <summary>
        /// Method update Project Origin Symbol to match given coordinates
        /// </summary>
        /// <param name="oX">X-Coordinate</param>
        /// <param name="oY">Y-Coordinate</param>
        /// <param name="oZ">Z-Coordinate</param>
        /// <param name="r">Rotation</param>
        public bool UpdateProjectOriginSymbol(double oX, double oY, double oZ, double r)
        {
            InsertReferenceModel i = new InsertReferenceModel();
            return i.UpdateProjectOriginSymbol(oX, oY, oZ, r);
        }
        /// <summary>
        /// Method set global tranformation that will be used when updating symbol
        /// </summary>
        /// <param name="currentPlane">folder transformation plane</param>
        /// <param name="currentMatrix">folder transformation matrix</param>
        /// <returns>False if something fails</returns>
        public bool SetProjectWorkPlane(out TransformationPlane currentPlane, out Matrix currentMatrix)
        {
            Location l = new Location();
            // The plane and matrix are returned to the caller, who can restore them later through
            // ChangeWorkPlane.
            return l.SetProjectWorkPlane(out currentPlane, out currentMatrix);
        }
        /// <summary>
        /// Method change current TransformationPlane
        /// </summary>
        /// <param name="plane">Plane that will be used</param>
        /// <returns>False if something fails</returns>
        public bool ChangeWorkPlane(TransformationPlane plane)
        {
            Location l = new Location();
            return l.ChangeWorkPlane(plane);
        }
        /// <summary>
        /// Method hides Project Origin Symbol
        /// </summary>
        public void HideProjectOrigin()
        {
            InsertReferenceModel i = new InsertReferenceModel();
            i.HideProjectOrigin();
        }
        /// <summary>
        /// Method get locations values from given TextBox strings
        /// </summary>
        /// <param name="imp">True if impor origin</param>
        /// <param name="oXs">X-Coordinate as string</param>
        /// <param name="oYs">Y-Coordinate as string</param>
        /// <param name="oZs">Z-Coordinate as string</param>
        /// <param name="rs">Rotation as string</param>
        /// <param name="oX">X-Coordinate as output</param>
        /// <param name="oY">Y-Coordinate as output</param>
        /// <param name="oZ">Z-Coordinate as output</param>
        /// <param name="r">Rotation as output</param>
        /// <returns>False if something goes badly wrong</returns>
        public bool GetUiLocationValues(bool imp, string oXs, string oYs, string oZs, string rs, out double oX, out double oY, out double oZ, out double r)
        {
            InsertReferenceModel i = new InsertReferenceModel();
            // Returns false only when parsing throws; the rotation is brought into the range -360
            // to 360 before returning.
            return i.GetUiLocationValues(imp, oXs, oYs, oZs, rs, out oX, out oY, out oZ, out r);
        }
        /// <summary>
        /// Method get Coordinates and Rotation from Symbol
        /// </summary>
        /// <param name="oX">X-Coordinate as output</param>
        /// <param name="oY">Y-Coordinate as output</param>
        /// <param name="oZ">Z-Coordinate as output</param>
        /// <param name="r">Rotation as output</param>
        /// <returns>False if Symbol not found</returns>
        public bool GetLocationFromSymbol(out double oX, out double oY, out double oZ, out double r)
        {
            InsertReferenceModel i = new InsertReferenceModel();
            // Coordinates are read from the symbol's coordinate system and the rotation is in
            // degrees.
            return i.GetLocationFromSymbol(out oX, out oY, out oZ, out r);
        }

        /// <summary>
        /// Method Zooms to Loacal Origin Symbol
        /// </summary>
        public void ZoomToLocalSymbol()
        {
            InsertReferenceModel i = new InsertReferenceModel();
            i.ZoomToLocalSymbol();
        }
        /// <summary>
        /// Method get Identifier by guid
        /// </summary>
        /// <param name="guid">Guid as string</param>
        /// <returns>If found identifier otherwise null</returns>
        public Identifier GetIdentifierByGuid(string guid)
        {
            Tools t = new Tools();
            return t.GetIdentifierByGuid(guid);
        }

        /// <summary>
        /// Method translate double values to String that are used to UI
        /// </summary>
        /// <param name="imp">True if imported origin</param>
        /// <param name="oX">X-Coordinate as double</param>
        /// <param name="oY">Y-Coordinate as double</param>
        /// <param name="oZ">Z-Coordinate as double</param>
        /// <param name="r">Rotation as double</param>
        /// <param name="oX_tb">X-Coordinate as output</param>
        /// <param name="oY_tb">Y-Coordinate as output</param>
        /// <param name="oZ_tb">Z-Coordinate as output</param>
        /// <param name="r_tb">Rotation as output</param>
        public void TranslateLocationDoublesToStrings(bool imp, double oX, double oY, double oZ, double r, out string oX_tb, out string oY_tb, out string oZ_tb, out string r_tb)
        {
            Location l = new Location();
            l.TranslateLocationDoublesToStrings(imp, oX, oY, oZ, r, out oX_tb, out oY_tb, out oZ_tb, out r_tb);
        }
        /// <summary>
        /// Method get DataTable with materialType and offset information
        /// </summary>
        /// <returns>DataTable with offset information</returns>
        public DataTable GetOffsetInformation()
        {
            Location l = new Location();
            return l.GetOffsetInformation();
        }
        /// <summary>
        /// Method creates directory to preferred folder
        /// </summary>
        /// <param name="folder">Folder that should be created</param>
        /// <returns>True, if the creation succeds, otherwise false</returns>
        private bool HandleDirectory(string folder)
        {
            // Existing folders are accepted as they are; any exception from the existence check or
            // creation becomes false.
            try
            {
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
