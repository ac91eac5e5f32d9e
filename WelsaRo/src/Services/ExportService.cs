/*
 * Wraps the IFC collaboration and reference-model export helpers to read, store and remove IFC
 * export settings for the open model, and to write an IFC file of the model into a temporary
 * folder. InitializeModelPath must run first, because every settings and export call passes the
 * stored model folder along. ExportModel creates the temporary folder, registers the export
 * version under the model and switches the work plane. It then has CreateIfCmodel build the
 * attribute set and run the export, restores the work plane on each exit, and checks that the
 * expected .ifc file exists. Failures are reported through an Errors code rather than exceptions,
 * except for null arguments.
 */
namespace WelsaRo.Services
{
    using IfcModelCollaboration;
    using InsertExportReferenceModels;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using Tekla.Structures.Geometry3d;
    using Tekla.Structures.Model;
    using WelsaRo.Interfaces;
    using BasePoint = Tekla.Structures.Model.BasePoint;

    public class ExportService
    {
        /// <summary>
        /// Model folder handed to every collaboration call; it is null until InitializeModelPath
        /// succeeds.
        /// </summary>
        private string modelPath;
        private readonly ITeklaStructuresService teklaStructuresService;
        private readonly IfcModelCollaboration ifcModelCollaboration = new IfcModelCollaboration();
        private readonly InsertExportReferenceModels insertExportReferenceModels = new InsertExportReferenceModels();

        public ExportService(ITeklaStructuresService teklaStructuresService)
        {
            this.teklaStructuresService = teklaStructuresService;
        }

        /// <summary>
        /// Accepts only a non-empty path to an existing directory. On either failure it throws, and
        /// the previously stored path stays unchanged.
        /// </summary>
        public void InitializeModelPath(string modelPath)
        {
            if (string.IsNullOrEmpty(modelPath))
            {
                throw new ArgumentNullException("modelPath");
            }

            if (!Directory.Exists(modelPath))
            {
                throw new DirectoryNotFoundException(modelPath);
            }

            this.modelPath = modelPath;
        }

        public IEnumerable<FilterData> GetFilters()
        {
            return new FilterHandler().GetFilters();
        }

        /// <summary>
        /// Lists the export versions that the collaboration helper reports for this model and
        /// returns the first whose Name equals exportFileName exactly, with a case-sensitive
        /// comparison. Returns null when none matches or the list is empty.
        /// </summary>
        public ExportVersionData GetExportSettings(string exportFileName)
        {
            ExportData exportDataTC;
            var exportSettings = ifcModelCollaboration.GetIfcExportInformation(SoftwareOptions.TeklaTC, SoftwareOptions.TeklaStructures, this.modelPath, out exportDataTC);

            foreach (var exportSetting in exportSettings)
            {
                if (exportSetting.Name == exportFileName)
                {
                    return exportSetting;
                }
            }

            return null;
        }

        /// <summary>
        /// Writes the settings in two steps that share one ExportData: the folder step fills
        /// exportData by ref and the store step then uses it, so the order cannot be swapped.
        /// Returns false as soon as either step reports failure, leaving whatever the first step
        /// did in place.
        /// </summary>
        public bool SetExportSettings(ExportVersionData versionData)
        {
            if (versionData == null)
            {
                throw new ArgumentNullException("versionData");
            }

            // ExportToSoftwareFolders
            ExportData exportData = new ExportData();
            if (!ifcModelCollaboration.ExportToSoftwareFolders(SoftwareOptions.TeklaTC, SoftwareOptions.TeklaStructures, this.modelPath, versionData, ref exportData))
            {
                return false;
            }

            // ExportToSoftwareStoreSettings
            if (!ifcModelCollaboration.ExportToSoftwareStoreSettings(versionData, ref exportData))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the export ran without errors and the file exists. outputFile is
        /// set once the folder step succeeds, so after a later failure it may name a file that was
        /// never written. pours is passed on to the attribute list as the ExportPours flag.
        /// </summary>
        public bool ExportModel(ExportVersionData exportVersionData, out Errors errors, out string outputFile, string folderName, string basePointName, bool pours = false)
        {
            if (exportVersionData == null)
            {
                throw new ArgumentNullException("exportVersionData");
            }

            List<string> errorList = new List<string>();
            ExportData exportData = new ExportData();
            string tempExportFolderPath = string.Empty;
            // Errors starts as OK and is overwritten with the first failure code; it only carries
            // meaning when the method returns false.
            errors = new Errors();
            errors.ErrorCode = ErrorCode.OK;
            outputFile = string.Empty;
            // The target is fixed to Tekla Structures here, and this decides which attribute
            // values CreateAttributesList chooses.
            SoftwareOptions softwareOptions = SoftwareOptions.TeklaStructures;

            if (!ifcModelCollaboration.CreateTempExportFolder(ref tempExportFolderPath))
            {
                errors.ErrorCode = ErrorCode.FAIL_NO_TEMPFOLDER;
                return false;
            }

            if (!ifcModelCollaboration.ExportToSoftwareFolders(SoftwareOptions.TeklaTC, softwareOptions, this.modelPath, exportVersionData, ref exportData))
            {
                errors.ErrorCode = ErrorCode.FAIL_EXPORT_IFC_SETTINGS;
                return false;
            }

            // For example, a NameFull of "Level2" gives <temp folder>\Level2.ifc, and the check
            // after the export looks for exactly this name.
            outputFile = Path.Combine(tempExportFolderPath, exportVersionData.NameFull + ".ifc");
            TransformationPlane currentTransformationPlane;
            Matrix currentProjectWorkPlane;
            // The current transformation plane is saved here and must be handed back to
            // ChangeWorkPlane on every path below, including the failure and exception branches.
            this.insertExportReferenceModels.SetProjectWorkPlane(out currentTransformationPlane, out currentProjectWorkPlane);

            try
            {
                // CreateIfCmodel may write a new Guid back into exportVersionData and fills errors
                // with its own failure code.
                if (!CreateIfCmodel(softwareOptions, tempExportFolderPath, exportData, ref exportVersionData, ref errorList, folderName, basePointName, ref errors, pours))
                {
                    this.insertExportReferenceModels.ChangeWorkPlane(currentTransformationPlane);
                    return false;
                }
            }
            catch (Exception)
            {
                // Any exception thrown during the export, of whatever type, is reported as this
                // one code.
                errors.ErrorCode = ErrorCode.TEKLA_MODEL_LIVE_IN_EXPORT;
                this.insertExportReferenceModels.ChangeWorkPlane(currentTransformationPlane);
                return false;
            }

            this.insertExportReferenceModels.ChangeWorkPlane(currentTransformationPlane);

            // An export call that reported success but did not produce the expected file still
            // counts as a failure. The temporary folder is then removed, and errors during the
            // delete are ignored so that NO_IFC is still returned.
            if (!File.Exists(outputFile))
            {
                try
                {
                    Directory.Delete(tempExportFolderPath, true);
                }
                catch
                {
                }

                errors.ErrorCode = ErrorCode.NO_IFC;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rejects a null or empty model name before asking the collaboration helper to drop that
        /// export instance from the current model folder.
        /// </summary>
        public bool RemoveExportInstance(SoftwareOptions softwareOptions, string selectedModel)
        {
            if (string.IsNullOrEmpty(selectedModel))
            {
                throw new ArgumentNullException("selectedModel");
            }

            return ifcModelCollaboration.RemoveExportInstance(this.modelPath, softwareOptions, selectedModel);
        }

        /// <summary>
        /// Builds the inputs of the reference-model export and runs it into the folder tobezipped.
        /// The scenario dictionary holds one entry keyed by the version's full name. Its value is
        /// null for Selected content, and otherwise holds the identifiers of objects that earlier
        /// exports recorded.
        /// </summary>
        private bool CreateIfCmodel(SoftwareOptions softwareOptions, string tobezipped, ExportData exportData, ref ExportVersionData exportVersionData, ref List<string> errorList, string folderName, string basePointName, ref Errors errors, bool pours=false)
        {
            List<Tekla.Structures.Identifier> previouslyExportedIDs = new List<Tekla.Structures.Identifier>();
            // Selected content gathers no earlier-export list, so null is passed in the scenario
            // instead.
            if (exportVersionData.Content == ExportContentOptions.Selected)
            {
                previouslyExportedIDs = null;
            }

            //// can be null
            if (previouslyExportedIDs != null)
            {
                previouslyExportedIDs = AddPreviouslyExported(exportData);
            }

            // create attributes list
            Dictionary<string, string> attributes = this.CreateAttributesList(softwareOptions, folderName, basePointName, pours);

            // create dictionary with exportmodel scenarious
            Dictionary<string, List<Tekla.Structures.Identifier>> scenario = new Dictionary<string, List<Tekla.Structures.Identifier>>();
            scenario.Add(exportVersionData.NameFull, previouslyExportedIDs);

            string guid = exportVersionData.Guid;
            string exportedName = null;
            string Name = string.Empty;

            // standard file path
            string standardFilePath = exportVersionData.StandardFile;

            // if string is not empty, convert to path
            if (!string.IsNullOrEmpty(standardFilePath))
            {
                // A stored name such as "mystd" becomes the attributes folder combined with
                // "mystd" plus the standard-file extension. If that file is missing, ErrorInfo
                // keeps the bare name.
                string tempPath = Path.Combine(this.teklaStructuresService.CurrentModelAttributesFolderPath, standardFilePath + this.teklaStructuresService.StandardFileExtension);
                if (File.Exists(tempPath))
                {
                    standardFilePath = tempPath;
                }
                else
                {
                    errors.ErrorCode = ErrorCode.FAIL_IFC_STANDARD_FILE;
                    errors.ErrorInfo = standardFilePath;
                    return false;
                }
            }
            else
            {
                // Covers null as well as empty, so the export always receives a non-null string.
                standardFilePath = string.Empty;
            }

            // The returned list replaces errorList. guid is passed by ref so the export can hand
            // back the Guid it assigned.
            errorList = this.insertExportReferenceModels.Export(
                                                                  ExportModels.ModelFormat.ifc,
                                                                  tobezipped,
                                                                  exportVersionData.Content,
                                                                  scenario,
                                                                  false,
                                                                  standardFilePath,
                                                                  attributes,
                                                                  exportVersionData.Filter,
                                                                  ref guid,
                                                                  false,
                                                                  out exportedName,
                                                                  ref Name
                                                                  );

            // Any returned entry fails the export.
            if (errorList.Count > 0)
            {
                errors.ErrorCode = ErrorCode.ERROR_IN_EXPORT_IFC;
                return false;
            }

            // if exporting all objects, save the Guid to the IfcProject entity
            if (string.IsNullOrEmpty(exportVersionData.Guid) && !string.IsNullOrEmpty(guid))
            {
                exportVersionData.Guid = guid;
            }

            return true;
        }

        /// <summary>
        /// Reads the GUIDs of earlier exports from exportData and converts each to a model
        /// identifier. Returns an empty list when the GUIDs cannot be read. It skips every GUID
        /// that does not resolve to an identifier, so the result can be shorter than the GUID list.
        /// </summary>
        private List<Tekla.Structures.Identifier> AddPreviouslyExported(ExportData exportData)
        {
            List<Tekla.Structures.Identifier> previouslyExportedIDs = new List<Tekla.Structures.Identifier>();
            Dictionary<string, string> resultDictionary;
            List<string> guids;
            if (!ifcModelCollaboration.GetGuids(exportData, out resultDictionary, out guids))
            {
                return previouslyExportedIDs;
            }

            foreach (string guid in guids)
            { // convert to identifier
                Tekla.Structures.Identifier ifcIdentifier = this.insertExportReferenceModels.GetIdentifierByGuid(guid);
                if (ifcIdentifier != null)
                {
                    previouslyExportedIDs.Add(ifcIdentifier);
                }
            }

            return previouslyExportedIDs;
        }

        /// <summary>
        /// Each key is added once with Dictionary.Add, so adding a key a second time here would
        /// throw. With the TeklaStructures option used by ExportModel, SolidModelRep is 0,
        /// UseExtendedClass is 1 and the Plant3D entries are left out. ExportPours is "1" only when
        /// pours is true.
        /// </summary>
        private Dictionary<string, string> CreateAttributesList(SoftwareOptions softwareOptions, string folderName, string basePointName, bool pours = false)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            if (softwareOptions == SoftwareOptions.ArchiCADRD500)
            {
                attributes.Add(ExportIfc.Attributes.SolidModelRep.ToString(), 3.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                attributes.Add(ExportIfc.Attributes.SolidModelRep.ToString(), 0.ToString(CultureInfo.InvariantCulture));
            }

            if (softwareOptions == SoftwareOptions.AutoCADArchitecture
                || softwareOptions == SoftwareOptions.AutoCADPlant3D
                || softwareOptions == SoftwareOptions.AutoCADMEP)
            {
                attributes.Add(ExportIfc.Attributes.UseExtendedClass.ToString(), 0.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                attributes.Add(ExportIfc.Attributes.UseExtendedClass.ToString(), 1.ToString(CultureInfo.InvariantCulture));
            }

            attributes.Add(ExportIfc.Attributes.KeepStrFrameAndMembers.ToString(), 0.ToString(CultureInfo.InvariantCulture));

            // Always tick
            attributes.Add(ExportIfc.Attributes.CurveSet2D.ToString(), 1.ToString(CultureInfo.InvariantCulture));
            attributes.Add(ExportIfc.Attributes.ConvertColorsTo8Bit.ToString(), 0.ToString(CultureInfo.InvariantCulture));

            // Always tick
            attributes.Add(ExportIfc.Attributes.ConvertColorsTo8Bit1.ToString(), 1.ToString(CultureInfo.InvariantCulture));
            attributes.Add(ExportIfc.Attributes.IncludeLinesInAssembly.ToString(), 1.ToString(CultureInfo.InvariantCulture));

            int poursAttribute = 0;
            if (pours)
            {
                poursAttribute = 1;
            }
            attributes.Add(ExportIfc.Attributes.ExportPours.ToString(), poursAttribute.ToString(CultureInfo.InvariantCulture));
            attributes.Add(ExportIfc.Attributes.ExportSolids.ToString(), 0.ToString(CultureInfo.InvariantCulture));
            attributes.Add(ExportIfc.Attributes.ObjectGeometryBySolids.ToString(), 0.ToString(CultureInfo.InvariantCulture));
            attributes.Add(ExportIfc.Attributes.ExportPhases.ToString(), 1.ToString(CultureInfo.InvariantCulture));
            attributes.Add(ExportIfc.Attributes.SewingTolerance.ToString(), 0.ToString(CultureInfo.InvariantCulture));
            attributes.Add(ExportIfc.Attributes.ExportDeformedReinforcingBars.ToString(), 0.ToString(CultureInfo.InvariantCulture));

            if (softwareOptions == SoftwareOptions.AutoCADPlant3D)
            {
                attributes.Add(ExportIfc.Attributes.AutoCADPlant3D.ToString(), 1.ToString(CultureInfo.InvariantCulture));
                attributes.Add(ExportIfc.Attributes.SelectImportDestination.ToString(), softwareOptions.ToString());
            }

            // A non-empty basePointName takes precedence over folderName as the base point to look
            // up.
            if (!String.IsNullOrEmpty(basePointName))
            {
                folderName = basePointName;
            }
            BasePoint basePoint = this.teklaStructuresService.GetBasePoint(folderName);
            // A base point counts only when it is found and carries a non-empty Guid; then
            // LocationBy is "1" with its name. Otherwise LocationBy is "0" and no BasePointName is
            // sent.
            if (basePoint != null && basePoint.Guid != Guid.Empty)
            {
                attributes.Add("LocationBy", "1");
                attributes.Add("BasePointName", basePoint.Name);
            }
            else
            {
                attributes.Add("LocationBy", "0");
            }

            return attributes;
        }
    }
}
