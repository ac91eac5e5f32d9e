/*
 * Provides the view services of a to-do workflow for Tekla Structures. CreateViewAsync turns the
 * current object selection and a chosen model view into a View. It captures a screenshot, exports
 * the selected objects as IFC into a to-do folder, and builds the View from the view, the exported
 * file, the selected objects and the stored markups. GetViewPreview returns the screenshot kept
 * from the last such call. LoadViewToWorkspaceAsync applies a View back to the model, adjusting
 * views and selecting its objects as the settings allow, and reports the outcome to the to-do info
 * panel.
 */
namespace WelsaRo.Services
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Fusion;
    using IfcModelCollaboration;
    using WelsaRo.Interfaces;
    using WelsaRo.UI;
    using WelsaRo.Utils;
    using JalvoVel.Data.Models;
    using JalvoVel.Desktop.Core.Interfaces;

    public class ViewServices : IViewServices
    {
        private const string TeklaStructures = "Tekla Structures";
        private const string TodoFolder = "TeklaStructures-ToDos";

        private ISettings settings;
        private IHost host;
        private ITeklaStructuresService teklaStructuresService;
        private IFeatureLogic featureLogic;
        /// <summary>
        /// Reset to null at the start of every CreateViewAsync and set only once a view was found,
        /// so GetViewPreview returns null after an attempt that stopped earlier.
        /// </summary>
        private byte[] lastViewScreenshot = null;
        private MarkupStorage markupStorage;

        public ViewServices(ISettings settings, IHost host, ITeklaStructuresService teklaStructuresService, MarkupStorage markupStorageIn, IFeatureLogic featureLogic)
        {
            this.settings = settings;
            this.host = host;
            this.teklaStructuresService = teklaStructuresService;
            this.markupStorage = markupStorageIn;
            this.featureLogic = featureLogic;
        }

        public async Task<View> CreateViewAsync()
        {
            View tcView = null;
            this.lastViewScreenshot = null;
            bool pours = false;
            List<IRemoteFile> models = new List<IRemoteFile>();
            List<Guid> modelItemsGuids = new List<Guid>();
            // Returns the selected objects and, through out parameters, their model GUIDs and
            // whether pours are included. The GUIDs are used later to restore the selection.
            List<string> models_selected_objects = this.teklaStructuresService.GetSelectedObjects(out modelItemsGuids, out pours);

            // User must select objects
            if (models_selected_objects.Count == 0)
            {
                teklaStructuresService.WriteToMessageBar(this.host.UI.GetLocalizedText("JalvoVel.SelectObjectsToIncludeViewToToDo"));
                return null;
            }

            var connectorView = this.teklaStructuresService.GetSelectedView(teklaStructuresService.GetCurrentBasePoint());
            // If no selected view ask user
            bool success = false;
            if (connectorView == null)
            {
                // Repeats while the user answers Yes without any view being selected. No ends the
                // loop with no view, and the method then returns null.
                while (!success)
                {
                    // Ask user to select view
                    var answer = this.host.UI.ShowMessageDialog("JalvoVel.SelectOneViewAndClickYes", "JalvoVel.IncludeViewToToDo", "Geometry.Alert",
                        new string[] { "JalvoVel.Yes", "JalvoVel.No" }, "JalvoVel.Yes", null);
                    if (answer == "JalvoVel.Yes")
                    {
                        connectorView = this.teklaStructuresService.GetSelectedView(teklaStructuresService.GetCurrentBasePoint());
                        if (connectorView != null)
                        {
                            success = true;
                        }
                    }
                    else
                    {
                        success = true;
                    }
                }

            }

            DateTime d = DateTime.UtcNow;
            string fileName = "Tekla Structures ToDo-" + d.ToString("yyyyMMdd_HHmmss");
            if (connectorView != null)
            {
                // Re-selects the objects gathered at the start, before the screenshot and before
                // the export, which is set to Selected content.
                this.teklaStructuresService.SelectModelItems(modelItemsGuids);

                this.lastViewScreenshot = this.teklaStructuresService.GetScreenshotImageBytes(fileName);
                // A missing or empty screenshot skips the export, and the method returns null.
                if (lastViewScreenshot != null && lastViewScreenshot.Length > 0)
                {
                    var exportVersionData = new ExportVersionData();
                    exportVersionData.Content = ExportContentOptions.Selected;
                    exportVersionData.Name = fileName;
                    exportVersionData.NameFull = exportVersionData.Name;
                    IRemoteFolder toDosFolder = await this.featureLogic.GetToDoFileFolder(TodoFolder);

                    if (toDosFolder == null)
                    {
                        teklaStructuresService.WriteToMessageBar(this.host.UI.GetLocalizedText("JalvoVel.GenericErrorMessage"));
                        return null;
                    }

                    Tuple<IRemoteFile, Errors> exportResult = null;
                    IRemoteFile file = null;
                    try
                    {
                        // The export runs inside the progress dialog and is waited on with Result,
                        // so exportResult is set when the dialog returns. Any exception from it,
                        // including a failed task, lands in the catch below.
                        this.host.UI.ShowProgressDialog((progress) =>
                        {
                            exportResult = this.featureLogic.Export(toDosFolder, exportVersionData, this.teklaStructuresService.GetCurrentBasePoint().Name, progress, pours).Result;
                        });

                        // When ExportCheck rejects the result, the method returns null without
                        // writing the error message used below.
                        if (!this.featureLogic.ExportCheck(exportResult))
                        {
                            return null;
                        }

                        file = exportResult.Item1;
                    }
                    catch
                    {
                        teklaStructuresService.WriteToMessageBar(this.host.UI.GetLocalizedText("JalvoVel.ExportIfcError"));
                        return null;
                    }

                    models.Add(file);

                    tcView = BrimetoData.CreateTcView(connectorView, models, models_selected_objects,this.markupStorage, true, teklaStructuresService.GetCurrentBasePoint());
                }
            }

            return tcView;
        }

        public byte[] GetViewPreview()
        {
            return this.lastViewScreenshot;
        }

        /// <summary>
        /// Loads the view synchronously and returns an already completed task; the model-handling
        /// and animation arguments are not used.
        /// </summary>
        public Task<IDisposable> LoadViewToWorkspaceAsync(View view, ActionWithUnneededModels actionWithUnneededModels, double animationDuration = 1, bool useVersions = false)
        {
            this.LoadView(view);
            // It proves that the given IDisposable object will not dispose anything, no need to call it
            return Task.FromResult<IDisposable>(new DummyDisposable());
        }

        private void LoadView(View view)
        {
            List<ToDoInfoViewModel.InfoItem> info = new List<ToDoInfoViewModel.InfoItem>();
            // Each of the two settings flags turns its step on independently, and the synchronized
            // entry is added after both either way, so it is always last in the list.
            if (this.settings.ToDoViewAdjustsView)
            {
                var imperial = this.teklaStructuresService.IsImperial();
                var connectorView = BrimetoData.CreateConnectorView(view, imperial, this.teklaStructuresService.GetCurrentBasePoint());
                this.teklaStructuresService.UpdateSelectedViews(connectorView, this.settings);
            }

            if (this.settings.ToDoViewSelectsObjects)
            {
                SelectObjectsInTS(view, info);
            }

            info.Add(new ToDoInfoViewModel.InfoItem { Value = "JalvoVel.ViewSynchronized" });

            this.host.Invoke((ToDoInfoViewModel_SetInfo m) => m(info));
        }

        private void SelectObjectsInTS(View view, List<ToDoInfoViewModel.InfoItem> info)
        {
            List<Guid> selectedObjects = new List<Guid>();
            foreach (var element in view.ElementStates)
            {
                if (element is ModelElementIdState)
                {
                    // State is a bit set, and an element counts when its Selected bit is on,
                    // whatever other bits are set.
                    if ((element.State & (int)State.Selected) == (int)State.Selected)
                    {
                        var el = element as ModelElementIdState;
                        // SourceId is in IFC GUID form and is converted to a regular Guid before
                        // selecting.
                        selectedObjects.Add(IfcGuid.FromIfcGuid(el.SourceId));
                    }
                }
            }
            if (selectedObjects.Count > 0)
            {
                this.teklaStructuresService.SelectModelItems(selectedObjects);
            }
            else
            {
                // With no selected elements, the model selection is left as it is and a warning
                // entry is added instead.
                info.Add(new ToDoInfoViewModel.InfoItem { Value = "JalvoVel.NoSelectedObjects", Status = ToDoInfoViewModel.InfoStatus.Warning });
            }
        }

        private delegate void ToDoInfoViewModel_SetInfo(List<ToDoInfoViewModel.InfoItem> newItems);
    }
}
