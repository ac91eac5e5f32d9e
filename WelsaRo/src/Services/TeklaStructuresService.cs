using Fusion;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Tekla.Structures;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.Operations;
using Tekla.Structures.Model.UI;
using Tekla.Structures.ModelInternal;
using WelsaRo.Interfaces;
using WelsaRo.Models;
using WelsaRo.Utils;
using BasePoint = WelsaRo.Interfaces.BasePoint;
using ClipPlane = Tekla.Structures.Model.UI.ClipPlane;
using Operation = Tekla.Structures.Model.Operations.Operation;
using Point = Tekla.Structures.Geometry3d.Point;
using View = Tekla.Structures.Model.UI.View;

#pragma warning disable 618

#nullable enable

namespace WelsaRo.Services
{
    public class TeklaStructuresService : ITeklaStructuresService
    {
        /// <summary>
        /// Gets the name of the reference model attribute folder.
        /// </summary>
        public const string AttributesFolderName = "attributes";

        private const string SdrFile = ".IFCExportPlugin.MainDialog.xml";
        private static readonly string ProjectsUda = "__BRIMETOHUBID";
        public const string ToDoMarkup = "ToDoMarkup";
        public const string BrimetoConnec = "JalvoVel";

        private readonly WorkPlaneHandler planeHandler;

        private bool callbacksRegistered = false;
        private bool isImperial = false;
        private Model? modelInstance;
        private IHost host;
        private string? multiInstance;

        public TeklaStructuresService(IHost hostIn)
        {
            this.host = hostIn;

            // modelInstance is always null at this point, so a model is always created here.
            if (modelInstance is null)
            {
                modelInstance = new Model();
            }

            if (planeHandler is null)
            {
                planeHandler = modelInstance.GetWorkPlaneHandler();
            }

            isImperial = GetImperial();
        }

        private delegate void RestartApplication();

        /// <summary>
        /// Gets supported reference model extensions.
        /// </summary>
        public List<string> SupportedReferenceModelExtensions => new()
        { ".ifc", ".ifczip", ".ifcxml", ".tczip", ".3dd", ".dxf", ".dwg", ".dgn", ".xml", ".stp", ".step", ".igs", ".iges", ".skp" };

        /// <summary>
        /// Current model path attribute folder.
        /// </summary>
        public virtual string CurrentModelAttributesFolderPath => string.IsNullOrEmpty(CurrentModelPath) ? string.Empty
            : Path.Combine(CurrentModelPath, AttributesFolderName);

        /// <summary>
        /// Indicates whether the current model uses imperial units.
        /// </summary>
        /// <returns>Returns true if imperial, false if not.</returns>
        public virtual bool IsImperial() => isImperial;

        /// <summary>
        /// Indicates whether a model is open in Tekla Structures.
        /// </summary>
        public virtual bool IsModelOpen => ModelInstance is not null &&
            ModelInstance.GetProjectInfo() is not null;

        /// <summary>
        /// Indicates whether the extension is connected to Tekla Structures.
        /// </summary>
        public virtual bool Connected => ModelInstance is not null;

        /// <summary>
        /// Gets the current model path.
        /// </summary>
        public virtual string CurrentModelPath => ModelInstance.GetInfo().ModelPath;

        /// <summary>
        /// Current model instance.
        /// </summary>
        private Model? ModelInstance
        {
            get
            {
                if (modelInstance is null)
                {
                    modelInstance = new Model();
                }

                // A lost connection clears the cached model, so callers must handle null on the
                // next access.
                if (!modelInstance.GetConnectionStatus())
                {
                    modelInstance = null;
                }

                return modelInstance;
            }
        }

        /// <summary>
        /// Standard file extension.
        /// </summary>
        public virtual string StandardFileExtension => SdrFile;

        /// <summary>
        /// Gets reference model instances.
        /// </summary>
        /// <returns>Reference model instances.</returns>
        public virtual IEnumerable<IReferenceModelInstance> GetReferenceModelInstances()
        {
            var items = ModelInstance.GetModelObjectSelector()
                .GetAllObjectsWithType(ModelObject.ModelObjectEnum.REFERENCE_MODEL);

            foreach (var item in items)
            {
                if (!(item is ReferenceModel tsInstance))
                {
                    continue;
                }

                string guidResult = ModelInstance.GetGUIDByIdentifier(tsInstance.Identifier);

                var guid = new Guid(guidResult);
                var fileName = Path.GetFileName(tsInstance.Filename);

                var path = tsInstance.ActiveFilePath;
                var point = tsInstance.Position;
                var location = new ReferenceModelLocation(point.X, point.Y, point.Z);

                var scale = tsInstance.Scale;

                yield return new ReferenceModelInstance
                {
                    Guid = guid,
                    Path = path,
                    Location = location,
                    Scale = scale,
                    FileName = fileName,
                    Hash = tsInstance.GetCurrentRevision().Hash
                };
            }
        }

        /// <summary>
        /// Try to change the path of a reference model to the new one.
        /// </summary>
        /// <param name="referenceModelGuid">The corresponding reference model guid.</param>
        /// <param name="newPath">The new path to change it to.</param>
        /// <returns>True if it's a success.</returns>
        public virtual bool ChangeReferenceModelPath(Guid referenceModelGuid, string newPath)
        {
            if (string.IsNullOrEmpty(newPath))
            {
                throw new ArgumentNullException(nameof(newPath));
            }

            // Convert to a relative path:
            string relativePath = GetRelativePath(newPath);

            ReferenceModel? referenceModel = GetReferenceModel(referenceModelGuid);

            if (referenceModel is null)
            {
                return false;
            }

            // A path starting with '.' is taken to be a revision file. Its name without extension
            // is matched against the revision hashes. If no hash matches, the model is saved
            // unchanged, and Filename is not updated.
            if (newPath.StartsWith("."))
            {
                string? revisionHash = Path.GetFileNameWithoutExtension(relativePath);

                foreach (ReferenceModel.Revision? revision in referenceModel.GetRevisions())
                {
                    if (revision.Hash == revisionHash)
                    {
                        referenceModel.SetAsCurrentRevision(revision);
                        // Saves as soon as a matching revision is selected, so later revisions
                        // with the same hash are never considered.
                        return SaveChanges(referenceModel);
                    }
                }
            }
            else
            {
                referenceModel.Filename = relativePath;
            }

            return SaveChanges(referenceModel);
        }

        /// <summary>
        /// Checks of the locally selected TS revision is present in TS.
        /// </summary>
        /// <param name="referenceModelGuid">The corresponding reference model guid.</param>
        /// <param name="hash">The new path to change it to.</param>
        /// <returns>Returns true if present.</returns>
        public virtual bool IsRevisionInTeklaStructures(Guid referenceModelGuid, string hash)
        {
            if (string.IsNullOrEmpty(hash))
            {
                throw new ArgumentNullException(nameof(hash));
            }

            ReferenceModel? referenceModel = GetReferenceModel(referenceModelGuid);

            if (referenceModel is null)
            {
                return false;
            }

            foreach (ReferenceModel.Revision revision in referenceModel.GetRevisions())
            {
                if (revision.Hash == hash)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Change the location of an existing reference model instance.
        /// </summary>
        /// <param name="referenceModelGuid">The corresponding reference model guid.</param>
        /// <param name="newLocation">The new location to which the reference model instance should be changed.</param>
        /// <returns>True if it's a success.</returns>
        public virtual bool ChangeReferenceModelLocation(Guid referenceModelGuid, IReferenceModelLocation newLocation)
        {
            if (newLocation is null)
            {
                throw new ArgumentNullException(nameof(newLocation));
            }

            ReferenceModel? referenceModel = GetReferenceModel(referenceModelGuid);

            if (referenceModel is null)
            {
                return false;
            }

            referenceModel.Position = new Point(newLocation.X, newLocation.Y, newLocation.Z);

            return SaveChanges(referenceModel);
        }

        /// <summary>
        /// Change the scaling of an existing reference model instance.
        /// </summary>
        /// <param name="referenceModelGuid">The unique identifier of the model to be changed.</param>
        /// <param name="newScale">The new scale factor to be applied.</param>
        /// <returns>True if scale change succeeded.</returns>
        public virtual bool ChangeReferenceModelScale(Guid referenceModelGuid, double newScale)
        {
            ReferenceModel? referenceModel = GetReferenceModel(referenceModelGuid);

            if (referenceModel is null)
            {
                return false;
            }

            referenceModel.Scale = newScale;

            return SaveChanges(referenceModel);
        }

        /// <summary>
        /// Inserts a new reference model instance into the Tekla Structures model.
        /// </summary>
        /// <param name="location">Location from JalvoVel to be applied to the instance.</param>
        /// <param name="scale">Scale to be applied.</param>
        /// <param name="path">Full path of the model to be inserted.</param>
        /// <param name="folderName">Name of folder in which the reference model resides.</param>
        /// <returns>Guid of the new instance if function succeeded.</returns>
        public virtual Guid InsertReferenceModel(IReferenceModelLocation location, double scale, string path, string folderName)
        {
            if (location is null)
            {
                throw new ArgumentNullException(nameof(location));
            }

            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException(nameof(path));
            }

            string relativePath = GetRelativePath(path);

            var referenceModel = new ReferenceModel
            {
                Position = new Point(location.X, location.Y, location.Z),
                Filename = relativePath,
                Scale = scale
            };

            Tekla.Structures.Model.BasePoint basePoint = GetBasePoint(folderName);

            // When a base point matches the folder, the model is tied to that base point and its
            // position is reset to the origin. Any location passed in is then ignored.
            if (basePoint is not null && basePoint.Guid != Guid.Empty)
            {
                referenceModel.BasePointGuid = basePoint.Guid;
                referenceModel.Position = new Point(0, 0, 0);
            }

            // The non-short-circuit & runs CommitChanges even when Insert fails. The result is
            // Guid.Empty unless both calls return true.
            if (!(referenceModel.Insert() & ModelInstance!.CommitChanges("JalvoVel.Name")))
            {
                return Guid.Empty;
            }

            Identifier? identifier = referenceModel.Identifier;

            return new Guid(ModelInstance.GetGUIDByIdentifier(identifier));
        }

        /// <summary>
        /// Get a reference model by its guid.
        /// </summary>
        /// <param name="guid">The corresponding reference model guid.</param>
        /// <returns>A reference model instance if found.</returns>
        public virtual IReferenceModelInstance? GetReferenceModelByGuid(Guid guid)
        {
            ReferenceModel? item = GetReferenceModel(guid);

            if (item is null)
            {
                return null;
            }

            return new ReferenceModelInstance
            {
                Scale = item.Scale,
                Location = new ReferenceModelLocation(item.Position.X, item.Position.Y, item.Position.Z),
                Path = item.ActiveFilePath,
                Guid = guid,
                FileName = Path.GetFileName(item.Filename),
                Hash = item.GetCurrentRevision().Hash
            };
        }

        /// <summary>
        /// Bind a TC project data to current Tekla Structures model.
        /// </summary>
        /// <param name="projectData">JalvoVel project data.</param>
        /// <returns>True if data binding passed.</returns>
        /// <exception cref="ArgumentNullException">Thrown if passed in instance of project data is null.</exception>
        public virtual bool SetJalvoVelProjectBoundToCurrentModel(ProjectData projectData)
        {
            if (projectData is null)
            {
                throw new ArgumentNullException(nameof(projectData));
            }

            if (!IsModelOpen)
            {
                return false;
            }

            var projectDataString = string.Empty;

            // The value is written as "id;location" only when both parts are present. Otherwise an
            // empty string is stored, which clears the binding.
            if (!string.IsNullOrEmpty(projectData.Id) && !string.IsNullOrEmpty(projectData.Location))
            {
                projectDataString = $"{projectData.Id};{projectData.Location}";
            }

            return ModelInstance!.GetProjectInfo().SetUserProperty(ProjectsUda, projectDataString) & ModelInstance.CommitChanges("JalvoVel.Name");
        }

        /// <summary>
        /// Take a screenshot of the current Tekla Structures model view, draw the text on to it and convert to bytes.
        /// </summary>
        /// <param name="text">The text to draw onto the returned image.</param>
        /// <returns>An array of bytes if found.</returns>
        public virtual byte[] GetScreenshotImageBytes(string text)
        {
            Image? image = TakeSnapShot(text);
            var imageConverter = new ImageConverter();
            return image is null ? null! : (byte[])imageConverter.ConvertTo(image, typeof(byte[]));
        }

        /// <summary>
        /// Get the JalvoVel location that is set to the current Tekla Structures model.
        /// </summary>
        /// <returns>JalvoVel project data.</returns>
        public virtual ProjectData GetJalvoVelProjectBoundToCurrentModel()
        {
            var userPropertyValue = string.Empty;

            ProjectInfo info = ModelInstance!.GetProjectInfo();

            if (info is null)
            {
                return null;
            }

            info.GetUserProperty(ProjectsUda, ref userPropertyValue);

            // Value stored as "id;location". Anything other than exactly two parts, including an
            // empty or unset value or a location containing ';', returns null.
            string[] dataSplits = userPropertyValue.Split(new[] { ';' });

            if (dataSplits.Length != 2)
            {
                return null;
            }

            return new ProjectData(dataSplits[0], dataSplits[1]);
        }

        public virtual void RegisterModelEventActions(Action loaded, Action closed, Action changedEvent)
        {
            if (loaded is null)
            {
                throw new ArgumentNullException(nameof(loaded));
            }

            if (closed is null)
            {
                throw new ArgumentNullException(nameof(closed));
            }

            // Handlers are attached only once per service instance. Later calls are ignored,
            // including their actions.
            if (TeklaStructures.Connect() && !callbacksRegistered)
            {
                TeklaStructures.Model.Loaded += (s, e) =>
                {
                    // In a multi-user model the first load only records the model GUID plus path.
                    // A restart is requested only when a later load reports a different
                    // combination.
                    if (IsMultiuser())
                    {
                        var newInstance = GetModelIdentifier().ToString() + CurrentModelPath;
                        if (multiInstance is null)
                        {
                            multiInstance = newInstance;
                            return;
                        }

                        // this is a new instance
                        if (multiInstance != newInstance)
                        {
                            this.host.Invoke((RestartApplication m) => m());
                        }
                    }
                    else
                    {
                        // In a single-user model, every load after registration requests a
                        // restart.
                        this.host.Invoke((RestartApplication m) => m());
                    }
                };

                // Closing the host application ends this process with exit code 1.
                TeklaStructures.Closed += (s, e) => Environment.Exit(1);
                TeklaStructures.Model.Changed += (s, e) => changedEvent();
                TeklaStructures.Model.Saved += (s, e) => changedEvent();

                callbacksRegistered = true;
            }
        }

        private bool IsMultiuser()
        {
            // Multi-user models are recognised by a marker file in the model folder.
            return File.Exists(CurrentModelPath + "\\\\.This_is_multiuser_model");
        }

        private Guid GetModelIdentifier()
        {
            var model = new Model();
            ProjectInfo projectinfo = model.GetProjectInfo();
            var guidParseResult = Guid.Empty;

            // An unconnected model yields Guid.Empty.
            if (model.GetConnectionStatus())
            {
                Guid.TryParse(projectinfo.GUID, out guidParseResult);
            }

            return guidParseResult;
        }

        /// <summary>
        /// Find the base point that contains the corresponding JalvoVel folder path.
        /// </summary>
        /// <param name="folderName">The folder path, used for matching base point.</param>
        /// <returns>A base point if found, null if not.</returns>
        public virtual Tekla.Structures.Model.BasePoint GetBasePoint(string folderName)
        {
            var folderPath = ParseBasePointName(folderName);

            Tekla.Structures.Model.BasePoint basePoint = ProjectInfo.GetBasePointByName(folderPath);

            // Also requires an exact name match, so a base point that the lookup returns under a
            // different name is treated as not found.
            if (basePoint is null ||
            basePoint.Guid == Guid.Empty ||
            basePoint.Name != folderPath)
            {
                return null;
            }

            return basePoint;
        }

        /// <summary>
        /// Gets the base points.
        /// </summary>
        /// <returns>The base points.</returns>
        public List<BasePoint> GetBasePoints()
        {
            return ProjectInfo.GetBasePoints().Select(p => new BasePoint { Name = p.Name }).ToList();
        }

        /// <summary>
        /// Checks if the name of the base point corresponding to the given guid matches the given folder name.
        /// </summary>
        /// <param name="guid">Base point guid identifier.</param>
        /// <param name="folderName">Folder name to be compared to the corresponding base point.</param>
        /// <returns>True if matching.</returns>
        public virtual bool CheckBasePointName(Guid guid, string folderName)
        {
            Tekla.Structures.Model.BasePoint basePoint = ProjectInfo.GetBasePointByGuid(guid);

            if (basePoint is not null && basePoint.Name == ParseBasePointName(folderName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Selects a reference model in Tekla Structures.
        /// </summary>
        /// <param name="referenceModelGuid">Tekla Structures reference model instance guid.</param>
        public virtual void SelectModelInTeklaStructures(Guid referenceModelGuid)
        {
            ReferenceModel referenceModel = GetReferenceModel(referenceModelGuid);

            if (referenceModel == null)
            {
                return;
            }

            var list = new ArrayList { referenceModel };
            new ModelObjectSelector().Select(list);
        }

        /// <summary>
        /// Removes a reference model instance from Tekla Structures.
        /// </summary>
        /// <param name="referenceModelGuid">Tekla Structures reference model instance guid.</param>
        public virtual bool RemoveInstanceFromTeklaStructuresModel(Guid referenceModelGuid)
        {
            ReferenceModel referenceModel = GetReferenceModel(referenceModelGuid);

            if (referenceModel == null)
            {
                return false;
            }

            // Modify is called after Delete, and its result is ignored. The return value reports
            // only whether a model connection exists, not whether deletion or commit worked.
            _ = referenceModel.Delete();
            _ = referenceModel.Modify();

            if (this.ModelInstance != null)
            {
                _ = this.ModelInstance.CommitChanges("JalvoVel.Name");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Zooms to the bounding box of the reference model instance in Tekla Structures.
        /// </summary>
        /// <param name="referenceModelGuid">Tekla Structures reference model instance guid.</param>
        public virtual void BringModelToViewInTeklaStructures(Guid referenceModelGuid)
        {
            ReferenceModel referenceModel = GetReferenceModel(referenceModelGuid);

            if (referenceModel == null)
            {
                return;
            }

            // The bounding box report properties are read under the global plane. Only the first
            // visible view is zoomed.
            using (this.SwitchWorkplaneTo(null))
            {
                var minX = 0.0;
                var minY = 0.0;
                var minZ = 0.0;

                var maxX = 0.0;
                var maxY = 0.0;
                var maxZ = 0.0;

                _ = referenceModel.GetReportProperty("BOUNDING_BOX_MIN_X", ref minX);
                _ = referenceModel.GetReportProperty("BOUNDING_BOX_MIN_Y", ref minY);
                _ = referenceModel.GetReportProperty("BOUNDING_BOX_MIN_Z", ref minZ);

                _ = referenceModel.GetReportProperty("BOUNDING_BOX_MAX_X", ref maxX);
                _ = referenceModel.GetReportProperty("BOUNDING_BOX_MAX_Y", ref maxY);
                _ = referenceModel.GetReportProperty("BOUNDING_BOX_MAX_Z", ref maxZ);

                var boundingBox = new AABB
                {
                    MinPoint = new Point(minX, minY, minZ),
                    MaxPoint = new Point(maxX, maxY, maxZ)
                };

                ModelViewEnumerator viewEnumerator = ViewHandler.GetVisibleViews();

                if (!viewEnumerator.MoveNext())
                {
                    return;
                }

                View tsView = viewEnumerator.Current;

                if (tsView is null)
                {
                    return;
                }

                ViewHandler.ZoomToBoundingBox(tsView, boundingBox);
            }
        }

        /// <summary>
        /// Gets the selected objects from Tekla Structures.
        /// </summary>
        /// <param name="selectedGuids">When finished will contain the list of selected objects.</param>
        /// <param name="pours">When finished will be set to true if the returned selection contains pours.</param>
        /// <returns>List of selected objects.</returns>
        public List<string?> GetSelectedObjects(out List<Guid> selectedGuids, out bool pours)
        {
            selectedGuids = new List<Guid>();
            pours = false;
            var ids = new List<string?>();
            IEnumerator objEnum = new ModelObjectSelector().GetSelectedObjects();
            while (objEnum.MoveNext())
            {
                if (objEnum.Current is ModelObject mo && mo.Identifier.GUID != Guid.Empty)
                {
                    Guid guid = mo.Identifier.GUID;
                    ids.Add(IfcGuid.ToIfcGuid(guid));
                    selectedGuids.Add(guid);

                    string type = objEnum.Current!.GetType().Name;
                    // Pours are detected by runtime type name rather than by type.
                    if (pours == false && type == "PourObject")
                    {
                        pours = true;
                    }
                }
            }

            return ids;
        }

        /// <summary>
        /// Gets the selected view camera attributes.
        /// </summary>
        /// <param name="basePoint">The base point currently used to set the TS to coordinate system.</param>
        /// <returns>A structures.integration.View instance if selected view was found, otherwise returns a default instance.</returns>
        public Models.View? GetSelectedView(BasePoint basePoint)
        {
            var view = new Models.View();

            ModelViewEnumerator selectedViews = ViewHandler.GetSelectedViews();
            View tsView = null;

            // A view is returned only when exactly one is selected, or, with none selected,
            // exactly one is visible. Otherwise the result is null.
            if (selectedViews.Count > 1)
            {
                // can't handle multiple views
                return null;
            }

            while (selectedViews.MoveNext())
            {
                tsView = selectedViews.Current;
            }

            if (tsView is null)
            {
                ModelViewEnumerator visibleViews = ViewHandler.GetVisibleViews();
                if (visibleViews.Count > 1 || visibleViews.Count == 0)
                {
                    return null;
                }
                else
                {
                    while (visibleViews.MoveNext())
                    {
                        tsView = visibleViews.Current;
                    }
                }
            }

            if (tsView is not null)
            {
                using var switcher = new WorkPlaneSwitcher(planeHandler);
                switcher.ChangeWorkplaneToBasepoint(basePoint);
                SetViewProperties(tsView, ref view);
            }
            else
            {
                view = null;
            }

            return view;
        }

        /// <summary>
        /// Gets the reference model's coordinates system.
        /// </summary>
        /// <param name="instance">The instance to get the coordinate system of.</param>
        /// <param name="folderName">The name of the folder corresponding to the base point.</param>
        /// <returns>A geometry coordinate system, or null if not found.</returns>
        public IReferenceModelAlignment? GetReferenceModelAlignment(IReferenceModelInstance instance, string folderName)
        {
            if (instance is null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            ReferenceModel item = GetReferenceModel(instance.Guid);

            if (item is null)
            {
                return null;
            }

            CoordinateSystem coordinateSystem = new();

            var isBasePoint = false;

            if (item.BasePointGuid != Guid.Empty)
            {
                isBasePoint = this.CheckBasePointName(item.BasePointGuid, folderName);
            }

            // The model's own coordinate system is read only when it is not tied to the matching
            // base point. In that case the system is read under the global plane set by the
            // switcher. Otherwise the default coordinate system is used.
            if (!isBasePoint)
            {
                using var _ = new WorkPlaneSwitcher(planeHandler);

                coordinateSystem = item.GetCoordinateSystem();
            }

            var tstXAxis = new Vector(coordinateSystem.AxisX.X, coordinateSystem.AxisX.Y, coordinateSystem.AxisX.Z);
            var tstYAxis = new Vector(coordinateSystem.AxisY.X, coordinateSystem.AxisY.Y, coordinateSystem.AxisY.Z);
            var tstOrigin = new Point(coordinateSystem.Origin.X, coordinateSystem.Origin.Y, coordinateSystem.Origin.Z);

            // The Z axis is derived as the normalised cross product of X and Y, not read from the
            // model.
            Vector tstZAxis = tstXAxis.Cross(tstYAxis);
            tstZAxis.Normalize();

            return new ReferenceModelAlignment
            {
                AxisX = new Models.Vector3 { X = tstXAxis.X, Y = tstXAxis.Y, Z = tstXAxis.Z },
                AxisY = new Models.Vector3 { X = tstYAxis.X, Y = tstYAxis.Y, Z = tstYAxis.Z },
                AxisZ = new Models.Vector3 { X = tstZAxis.X, Y = tstZAxis.Y, Z = tstZAxis.Z },
                Origin = new Models.Vector3 { X = tstOrigin.X, Y = tstOrigin.Y, Z = tstOrigin.Z },
                Scale = instance.Scale
            };
        }

        /// <summary>
        /// Gets the path item, converts any relative paths to absolute ones. The UI and shared code always expects absolute paths.
        /// </summary>
        /// <param name="inputPath">The reference model path to convert.</param>
        /// <returns>Returns a formatted path.</returns>
        /// <exception cref="ArgumentNullException">Thrown if path is null or empty.</exception>
        public string GetAbsolutePath(string inputPath)
        {
            if (string.IsNullOrWhiteSpace(inputPath))
            {
                throw new ArgumentNullException(inputPath);
            }

            // Only paths starting with '.' count as relative. Anything else is returned as given.
            if (!inputPath.StartsWith("."))
            {
                return inputPath;
            }

            // Relative path found, replace the leading relative placeholder '.' with the model path.
            var directories = Path.GetDirectoryName(inputPath);
            var fileName = Path.GetFileName(inputPath);

            // Substring(1) drops the leading '.' of the directory part. For example,
            // ".\refs\a.ifc" under "C:\M" becomes "C:\M\refs\a.ifc".
            return Path.Combine(this.CurrentModelPath + directories.Substring(1), fileName);
        }

        /// <summary>
        /// Gets the name of the Tekla Structures base point targeted by the coordinate system.
        /// </summary>
        /// <returns>The coordinate system base point.</returns>
        public BasePoint GetCurrentBasePoint()
        {
            Tekla.Structures.Model.BasePoint basePoint = ProjectInfo.GetCurrentCoordsysBasePoint();
            return new BasePoint { Name = basePoint != null ? basePoint.Name : null };
        }

        /// <summary>
        /// Gets a relative path to the model - the root folder is replaced with dot.
        /// </summary>
        /// <param name="inputPath">The path to make relative.</param>
        /// <returns>The relative path.</returns>
        /// <exception cref="ArgumentNullException">Thrown if path is null.</exception>
        /// <exception cref="ArgumentException">Thrown if the path is outside the model.</exception>
        /// <exception cref="FileNotFoundException">Thrown if the path doesn't exist.</exception>
        public string GetRelativePath(string inputPath)
        {
            string path = inputPath;

            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentNullException(path);
            }

            if (path.StartsWith("."))
            {
                // Only leading dots are removed before the model path is prepended. For example,
                // ".\refs\a.ifc" becomes "C:\M\refs\a.ifc".
                path = this.CurrentModelPath + inputPath.TrimStart(new[] { '.' });
            }

            // make sure that the file is inside the model folder:
            else if (!path.Contains(this.CurrentModelPath))
            {
                throw new ArgumentException("The reference model must be inside the model folder");
            }

            // check if the file exists:
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(inputPath);
            }

            // make it a relative path:
            return path.Replace(this.CurrentModelPath, ".");
        }

        /// <summary>
        /// Clears Model Object selection.
        /// </summary>
        public void ClearModelItemSelection()
        {
            new ModelObjectSelector().Select(new ArrayList());
        }

        /// <summary>
        /// Selects object in TS
        /// </summary>
        /// <param name="objects">list of ids</param>
        public void SelectObjectsInTS(List<string?> objects)
        {
            var items = new List<Guid>();
            foreach (var obj in objects)
            {
                items.Add(IfcGuid.FromIfcGuid(obj));
            }

            if (items.Count > 0)
            {
                this.SelectModelItems(items);
            }
        }

        /// <summary>
        /// Selects list of model items.
        /// </summary>
        /// <param name="guids">List of model item guids to select.</param>
        /// <returns>Number of successfully selected objects.</returns>
        public int SelectModelItems(List<Guid> guids)
        {
            var items = new ArrayList();

            foreach (Guid guid in guids)
            {
                Identifier identifier = ModelInstance!.GetIdentifierByGUID(guid.ToString());
                if (identifier != null && identifier.IsValid())
                {
                    ModelObject? modelObject = ModelObjectFactory.GetCorrectInstance(ModelInstance, identifier);
                    // Only objects whose Select succeeds are added and counted.
                    if (modelObject.Select())
                    {
                        items.Add(modelObject);
                    }
                }
            }

            if (items.Count > 0)
            {
                new ModelObjectSelector().Select(items);
            }

            return items.Count;
        }

        /// <summary>
        /// Writes text to bottom left of TS window
        /// </summary>
        /// <param name="text">The text to be shown</param>
        public void WriteToMessageBar(string text)
        {
            Operation.DisplayPrompt(text);
        }

        /// <summary>
        /// Updates the selected Tekla Structures views with the values given.
        /// </summary>
        /// <param name="view">The view frame to set TS selected views to.</param>
        /// <param name="settings">Application settings.</param>
        public void UpdateSelectedViews(Models.View view, ISettings settings)
        {
            ModelViewEnumerator selectedViews = ViewHandler.GetSelectedViews();
            ProjectionType projectionType = view.Camera.ProjectionType;

            if (selectedViews.Count > 0)
            {
                while (selectedViews.MoveNext())
                {
                    View tsView = selectedViews.Current;
                    View.ViewProjectionType currentProjection = tsView.ViewProjection;

                    // The projection is switched by macro only when it differs from the requested
                    // one.
                    if (currentProjection == View.ViewProjectionType.ORTHOGONAL_PROJECTION && projectionType == ProjectionType.Perspective)
                    {
                        TeklaStructuresMacros.RunMacro(TeklaStructuresMacros.Macro.ViewProjectionPerspective);
                    }
                    else if (currentProjection == View.ViewProjectionType.PERSPECTIVE_PROJECTION && projectionType == ProjectionType.Orthogonal)
                    {
                        TeklaStructuresMacros.RunMacro(TeklaStructuresMacros.Macro.ViewProjectionOrthogonal);
                    }

                    var viewCamera = new ViewCamera { View = tsView };
                    viewCamera.Select();
                    viewCamera.DirectionVector = new Vector(view.Camera.Direction.X, view.Camera.Direction.Y, view.Camera.Direction.Z);
                    viewCamera.Location = new Point(view.Camera.Location.X, view.Camera.Location.Y, view.Camera.Location.Z);
                    viewCamera.UpVector = new Vector(view.Camera.Up.X, view.Camera.Up.Y, view.Camera.Up.Z);
                    viewCamera.FieldOfView = view.Camera.ViewAngle;

                    // The zoom factor is applied in a second Modify, only after the camera change
                    // succeeds.
                    if (viewCamera.Modify())
                    {
                        viewCamera.ZoomFactor = view.Camera.ViewScale;
                        viewCamera.Modify();
                    }

                    // Clip planes are replaced only when the setting allows it. Otherwise the
                    // existing planes stay.
                    if (settings.ToDoViewReplacesClipPlanes)
                    {
                        RemoveClipPlanes(tsView);

                        foreach (Models.ClipPlane clipPlane in view.ClipPlanes)
                        {
                            new ClipPlane
                            {
                                Location = new Point(clipPlane.Location.X, clipPlane.Location.Y, clipPlane.Location.Z),
                                UpVector = new Vector(clipPlane.Direction.X, clipPlane.Direction.Y, clipPlane.Direction.Z),
                                View = tsView
                            }.Insert();
                        }
                    }

                    DrawMarkups(view);
                }
            }
        }

        /// <summary>
        /// Removes the clip planes from all visible Tekla Structures views.
        /// </summary>
        public void RemoveAllClipPlanes()
        {
            ModelViewEnumerator visibleViews = ViewHandler.GetVisibleViews();

            if (visibleViews.Count > 0)
            {
                while (visibleViews.MoveNext())
                {
                    View tsView = visibleViews.Current;
                    RemoveClipPlanes(tsView);
                }
            }
        }

        /// <summary>
        /// Gets the names of the IFC standard files to use in IFC export.
        /// </summary>
        /// <returns>Collection of names, starting with an empty entry.</returns>
        public List<string>? GetStandardFileNames()
        {
            var namesList = new List<string>();

            var path = CurrentModelAttributesFolderPath;

            var di = new DirectoryInfo(path);
            FileInfo[]? files = di.GetFiles($"*{StandardFileExtension}");

            // The leading empty entry lets the folder default stay in use. It sorts first because
            // an empty string orders before every other name.
            namesList.Add(string.Empty); // empty entry to override folder default

            foreach (FileInfo file in files)
            {
                // The file names are listed without the suffix, so
                // "Base.IFCExportPlugin.MainDialog.xml" gives "Base".
                namesList.Add(file.Name.Replace(SdrFile, string.Empty));
            }

            namesList.Sort();

            return namesList;
        }

        /// <summary>
        /// Removes the clip planes of a Tekla Structures view.
        /// </summary>
        /// <param name="tsView">The view to remove the clip planes from.</param>
        private void RemoveClipPlanes(View tsView)
        {
            foreach (ClipPlane item in tsView.GetClipPlanes())
            {
                _ = item.Delete();
            }
        }

        private bool GetImperial()
        {
            var state = false;
            _ = TeklaStructuresSettings.GetAdvancedOption("XS_IMPERIAL_INPUT", ref state);
            return state;
        }

        private void DrawMarkups(Models.View view)
        {
            // Markups from earlier viewpoints are cleared before drawing, so only this view's
            // markups remain.
            RemoveAllMarkups();

            var drawer = new GraphicsRenderer();

            foreach (MarkupBase tsMarkup in view.Markups)
            {
                var myContainer = new GraphicObjectContainer(ToDoMarkup, null);

                tsMarkup.AddToGraphicContext(myContainer);

                drawer.Draw(myContainer);
            }
        }

        public void RemoveAllMarkups()
        {
            var drawer = new GraphicsRenderer();
            drawer.RemoveAllGraphicObjectContainers(ToDoMarkup);
        }

        /// <summary>
        /// Adds markups in Tekla Structures.
        /// </summary>
        /// <param name="markupTypes">The type of markup to add.</param>
        /// <param name="markupStorage">The reviewer markup to process.</param>
        /// <param name="settings">Application settings.</param>
        /// <param name="parameter">Additional parameter for finding location of markup, in this context used for snapshot.</param>
        public void AddMarkup(MarkupTypes markupTypes, MarkupStorage markupStorage, ISettings settings, object parameter)
        {
            var markupsService = new TsMarkupsService(ToDoMarkup);
            using var _ = new WorkPlaneSwitcher(planeHandler);

            switch (markupTypes)
            {
                case MarkupTypes.Cloud:
                    markupsService.AddCloudMarkup(markupStorage);
                    break;
                case MarkupTypes.Line:
                    markupsService.AddLineMarkup(markupStorage, SegmentEndType.Arrow, SegmentEndType.None);
                    break;
                case MarkupTypes.Measure:
                    markupsService.AddMeasurementMarkup(markupStorage, isImperial);
                    break;
                case MarkupTypes.Pencil:
                    markupsService.AddPencilMarkup(markupStorage);
                    break;
                case MarkupTypes.Text:
                    markupsService.AddTextMarkup(markupStorage, parameter);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Parses the base point name out of the folder name.
        /// </summary>
        /// <param name="folderName">The name of the folder that contains the Tekla Structures models.</param>
        /// <returns>The parsed base point name.</returns>
        private string ParseBasePointName(string folderName)
        {
            var split = folderName.Split('(');
            // Takes the text after the last '(' and removes every ')'. For example, "Site (North)"
            // gives "North", and a name with no '(' is only trimmed.
            return split[split.Length - 1].Trim().Replace(")", string.Empty);
        }

        /// <summary>
        /// Gets a references model object from Tekla Structures based on the reference model's guid.
        /// The reference model object is used commonly in Tekla Structures' Open API.
        /// </summary>
        /// <param name="referenceModelGuid">The unique guid identifier of the reference model.</param>
        /// <returns>A reference model object, or null if not found.</returns>
        private ReferenceModel? GetReferenceModel(Guid referenceModelGuid)
        {
            Identifier identifier = ModelInstance!.GetIdentifierByGUID(referenceModelGuid.ToString());
            if (identifier == null || !identifier.IsValid())
            {
                return null;
            }

            IEnumerator items = ModelInstance.GetModelObjectSelector()
                .GetAllObjectsWithType(ModelObject.ModelObjectEnum.REFERENCE_MODEL);

            while (items.MoveNext())
            {
                var referenceModel = items.Current as ReferenceModel;
                // Reference models are matched by numeric ID after the GUID has been resolved to
                // an identifier.
                if (referenceModel.Identifier.ID == identifier.ID)
                {
                    return referenceModel;
                }
            }

            return null;
        }

        /// <summary>
        /// Saves the changes done to a reference model.
        /// </summary>
        /// <param name="referenceModel">The Tekla Structures reference model object.</param>
        /// <returns>True if successful.</returns>
        private bool SaveChanges(ReferenceModel referenceModel)
        {
            if (referenceModel is null)
            {
                throw new ArgumentNullException(nameof(referenceModel));
            }

            // Commits only when Modify succeeds. The result is true only when both steps succeed.
            var modified = referenceModel.Modify();
            if (modified)
            {
                modified = this.ModelInstance.CommitChanges("JalvoVel.Name");
            }

            return modified;
        }

        private Image? TakeSnapShot(string text)
        {
            Image? result = null;

            try
            {
                var file = Path.Combine(Path.GetTempPath(), $"snap_{Guid.NewGuid()}.png");
                Image? im = null;

                // The snapshot macro puts the image on the clipboard, and it is read from there.
                // Any failure yields null, which the screenshot caller returns as no image.
                TeklaStructuresMacros.RunMacro(TeklaStructuresMacros.Macro.TakeSnapshot);

                im = System.Windows.Forms.Clipboard.GetImage();

                if (im is not null)
                {
                    result = new Bitmap(im);
                    using Graphics g = Graphics.FromImage(result);
                    // The font size scales with the image width. For example, a 1600-pixel image
                    // gives size 40.
                    using var drawFont = new Font("Arial", result.Width / 40);
                    g.DrawString(text, drawFont, Brushes.Blue, new PointF(10, 10));
                    im.Dispose();
                }

                var deleter = new LocalFilesService();
                deleter.TryDelete(file);
            }
            catch (Exception)
            {
                // Not mandatory for upload
            }

            return result;
        }

        private void SetViewProperties(View tsView, ref Models.View view)
        {
            try
            {
                var viewCam = new ViewCamera();
                viewCam.View = tsView;
                viewCam.Select();

                ClipPlaneCollection planes = tsView.GetClipPlanes();

                if (planes is not null)
                {
                    IEnumerator enumerator = planes.GetEnumerator();
                    var collection = new List<Models.ClipPlane>();

                    while (enumerator.MoveNext())
                    {
                        if (enumerator.Current is Tekla.Structures.Model.UI.ClipPlane tsClipPlane)
                        {
                            var plane = new Models.ClipPlane
                            {
                                Direction = new Models.Vector3
                                {
                                    X = tsClipPlane.UpVector.X,
                                    Y = tsClipPlane.UpVector.Y,
                                    Z = tsClipPlane.UpVector.Z
                                },
                                Identifier = Guid.NewGuid().ToString(),
                                Location = new Models.Vector3 { X = tsClipPlane.Location.X, Y = tsClipPlane.Location.Y, Z = tsClipPlane.Location.Z }
                            };
                            collection.Add(plane);
                        }
                    }

                    view.ClipPlanes = collection;
                }

                var camera = new Models.Camera
                {
                    Direction = new Models.Vector3
                    {
                        X = viewCam.DirectionVector.X,
                        Y = viewCam.DirectionVector.Y,
                        Z = viewCam.DirectionVector.Z
                    },
                    Location = new Models.Vector3 { X = viewCam.Location.X, Y = viewCam.Location.Y, Z = viewCam.Location.Z },
                    Up = new Models.Vector3
                    {
                        X = viewCam.UpVector.X,
                        Y = viewCam.UpVector.Y,
                        Z = viewCam.UpVector.Z
                    },
                    ViewScale = viewCam.ZoomFactor,
                    ViewAngle = viewCam.FieldOfView,
                    ProjectionType = ProjectionType.Orthogonal
                };

                if (tsView.IsPerspectiveViewProjection())
                {
                    camera.ProjectionType = ProjectionType.Perspective;
                }

                view.Camera = camera;
                view.Name = "Tekla Structures";
            }
            catch
            {
            }
        }

        /// <summary>
        /// Switches workplane to a alignment of a reference model.
        /// </summary>
        /// <param name="alignment">The alignment to switch to.</param>
        /// <param name="reDrawViews">Qualifier to redraw views.</param>
        /// <returns>The switcher for Tekla workplane.</returns>
        public IDisposable? SwitchWorkplaneTo(IReferenceModelAlignment? alignment, bool reDrawViews = false)
        {
            var switcher = new WorkPlaneSwitcher(planeHandler, reDrawViews);

            // A null alignment selects the default plane, which is the global plane.
            TransformationPlane workPlane = alignment is not null ? new(
                    new Point(alignment.Origin.X, alignment.Origin.Y, alignment.Origin.Z),
                    new Vector(alignment.AxisX.X, alignment.AxisX.Y, alignment.AxisX.Z),
                    new Vector(alignment.AxisY.X, alignment.AxisY.Y, alignment.AxisY.Z)
                ) : new();

            switcher.ChangeWorkplane(workPlane);

            return switcher;
        }

        private class WorkPlaneSwitcher : IDisposable
        {
            private WorkPlaneHandler planeHandler;
            private TransformationPlane? initialWorkplane;
            private bool reDrawViews;

            public WorkPlaneSwitcher(WorkPlaneHandler planeHandler, bool reDrawViews = false)
            {
                this.planeHandler = planeHandler;
                this.reDrawViews = reDrawViews;
                // Captures the active plane before anything changes, so Dispose can restore it.
                initialWorkplane = this.planeHandler.GetCurrentTransformationPlane();
                // Every switcher starts from the global plane, whatever plane was active, so later
                // changes are never relative to a previous local plane.
                _ = this.planeHandler.SetCurrentTransformationPlane(new TransformationPlane());
            }

            public void ChangeWorkplane(TransformationPlane workPlane)
            {
                _ = this.planeHandler.SetCurrentTransformationPlane(workPlane);
            }

            public void ChangeWorkplaneToBasepoint(BasePoint basePoint)
            {
                // An empty base point leaves the global plane set by the constructor.
                if (basePoint == BasePoint.Empty)
                {
                    return;
                }

                // set global work plane then project info base point:
                Tekla.Structures.Model.BasePoint pointInfo = ProjectInfo.GetBasePointByName(basePoint.Name);

                if (pointInfo.Guid != Guid.Empty)
                {
                    CoordinateSystem coordsys = pointInfo.GetCoordinateSystem();
                    // The base point's own coordinate system is applied first. The second plane
                    // below is built from the same object after its axes and origin have been
                    // overwritten, so this call has to come first.
                    this.ChangeWorkplane(new TransformationPlane(coordsys));
                    coordsys.AxisX = new Vector(1, 0, 0);
                    coordsys.AxisY = new Vector(0, 1, 0);
                    // Sets the origin to the negated east-west, north-south and elevation offsets
                    // of the base point, so points are expressed relative to it. For example, a
                    // base point at 1000, 2000, 50 gives an origin of -1000, -2000, -50.
                    coordsys.Origin = new Point(-(pointInfo.EastWest), -(pointInfo.NorthSouth), -(pointInfo.Elevation));
                    this.ChangeWorkplane(new TransformationPlane(coordsys));
                }
            }

            public void Dispose()
            {
                // Planes are compared by their string form. The original plane is restored, and
                // views redrawn, only when that text differs, so a switch that ended on the
                // starting plane does nothing.
                if (this.planeHandler.GetCurrentTransformationPlane().ToString() != initialWorkplane.ToString())
                {
                    _ = this.planeHandler.SetCurrentTransformationPlane(initialWorkplane);

                    if (this.reDrawViews)
                    {
                        try
                        {
                            ModelViewEnumerator views = ViewHandler.GetVisibleViews();
                            while (views != null && views.MoveNext())
                            {
                                View view = views?.Current;
                                if (view != null)
                                {
                                    _ = ViewHandler.RedrawView(view);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        public bool TcdInteroperability()
        {
            var environmentPath = string.Empty;
            TeklaStructuresSettings.GetAdvancedOption("XSDATADIR", ref environmentPath);

            // Returns true when the extension folder exists under the data directory, or when the
            // version reads "next" in any case.
            if (Directory.Exists(Path.Combine(environmentPath, @"environments\common\extensions\TCDinteroperability")) || TeklaStructures.Version.ToLower() == "next")
            {
                return true;
            }

            return false;
        }
    }
}
