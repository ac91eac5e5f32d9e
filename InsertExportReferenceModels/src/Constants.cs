/*
 * Holds the shared literal names that the program's classes compare against or build paths from,
 * such as XML file and element names, setting keys, file extensions, material category names and
 * coordinate-space attribute names, plus two numbers. The strings are compared as written, so
 * casing matters; for example DotIfcZip ends in ".ifcZip" while DotIcfZip ends in ".ifcZIP". In
 * this code, ExportIfc builds standard-file paths with BackSlash and picks output extensions from
 * DotIfc, DotIfcXml and DotIcfZip, while FixIfcModel uses Epsilon as its angle tolerance.
 */
namespace InsertExportReferenceModels
{
    public class Constants
    {
        public const string All = "All";
        public const string ApplicationVersion = "ApplicationVersion";
        public const string Ask = "Ask";
        public const string Attributes = "Attributes";
        public const string Brep = "Brep";
        /// <summary>
        /// ExportIfc treats a standard-file name without this character as a bare name and also
        /// looks for it next to the running assembly.
        /// </summary>
        public const string BackSlash = "\\";
        public const string Checked = "Checked";
        public const string Concrete = "CONCRETE";
        public const string Content = "Content";
        public const string DataInformation = "DataInformation";
        public const string DataInformationDotXml = "DataInformation.xml";
        public const string DateTimeUtc = "DateTimeUtc";
        /// <summary>
        /// ExportIfc does not use this for its zip formats; it takes DotIcfZip, which differs only
        /// in the casing of "Zip".
        /// </summary>
        public const string DotIfcZip = ".ifcZip";
        public const string DotTcZip = ".tcZip";
        public const string Entity = "Entity";
        /// <summary>
        /// Tolerance in degrees that ModifyIfcFiles uses when comparing a rotation with 0 and with
        /// the multiples of 90; for example, 0.005 counts as 0 and keeps the direction (1, 0).
        /// </summary>
        public const double Epsilon = 0.01;
        public const string ExportToSoftwareFile = "ExportToSoftware.ail";
        public const string Filter = "Filter";
        public const string Folder = "Folder";
        public const string Grade = "Grade";
        public const string Guid = "Guid";

        public const double DefaultDouble = -100000000000000000;
        public const string DotDgn = ".dgn";
        public const string DotDwg = ".dwg";
        /// <summary>
        /// ExportIfc starts with this extension and keeps it when the component's Format attribute
        /// matches none of its cases.
        /// </summary>
        public const string DotIfc = ".ifc";
        public const string DotIfcXml = ".ifcXML";
        /// <summary>
        /// ExportIfc gives this extension to both the zipped IFC and the zipped ifcXML formats.
        /// </summary>
        public const string DotIcfZip = ".ifcZIP";
        public const string DotLog = ".log";
        public const string DotSkp = ".skp";
        public const string IfcEntity = "IFC_ENTITY";
        public const string IfcExprortType = "IFC_EXPORT_TYPE";
        public const string Info = "Info";
        public const string KeepPrevious = "KeepPrevious";
        public const string Level = "Level";
        public const string Levels = "Levels";
        public const string LevelsXml = "Levels.xml";
        public const string LinkVersion = "LinkVersion";
        public const string LocalCoordSpaceZrotation = "L_COORD_SPACE_Z_R";
        public const string LocalCoordSpaceX = "L_COORD_SPACE_X";
        public const string LocalCoordSpaceY = "L_COORD_SPACE_Y";
        public const string LocalCoordSpaceZ = "L_COORD_SPACE_Z";
        public const string Mark = "Mark";
        public const string Materials = "Materials";
        public const string MaterialType = "MaterialType";
        public const string MaterialTypes = "MaterialTypes";
        public const string Miscellenius = "MISCELLENIUS";
        public const string MissingMaterialTypesXml = "MissingMaterialTypes.xml";
        public const string Name = "Name";
        public const string None = "None";
        public const string ObjectType = "Object Type";
        public const string Offset = "Offset";
        public const string OffsetX = "OffsetX";
        public const string OffsetY = "OffsetY";
        public const string OffsetZ = "OffsetZ";
        public const string POffsetX = "POffsetX";
        public const string POffsetY = "POffsetY";
        public const string POffsetZ = "POffsetZ";
        public const string Profiles = "Profiles";
        public const string Rotation = "Rotation";
        public const string Path = "Path";
        public const string PDMS = "PDMS";
        public const string ProfilesDotXml = "Profiles.xml";
        public const string ProjCoordSpaceZrotation = "P_COORD_SPACE_Z_R";
        public const string ProjCoordSpaceX = "P_COORD_SPACE_X";
        public const string ProjCoordSpaceY = "P_COORD_SPACE_Y";
        public const string ProjCoordSpaceZ = "P_COORD_SPACE_Z";
        public const string Radius = "RADIUS";
        public const string Revit = "Revit";
        public const string Selected = "Selected";
        public const string SettingType = "SettingType";
        public const string Slash = "/";
        public const string Steel = "STEEL";
        public const string TeklaVersion = "TeklaVersion";
        public const string Timber = "TIMBER";
        public const string TranslatedContent = "TranslatedContent";
        public const string Type = "Type";
        public const string TypeAndGrade = "TypeAndGrade";
        public const string UnderScoreBreps = "_breps";
        public const string Volume = "VOLUME";
        public const string Xerrors = "* Errors:";
    }
}
