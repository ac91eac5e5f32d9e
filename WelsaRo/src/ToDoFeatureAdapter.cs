/*
 * Connects the to-do feature to the host. CreateFeature builds the feature, keeps the shared
 * project storage and clears its folder path. SetProject later points that storage at a project
 * folder, so it relies on CreateFeature having set the storage field first. Refresh and
 * SetToDoPanelEnabled send requests through host.Invoke, and each lambda's delegate type gives the
 * signature of the method the host passes in.
 */
using System;
using System.Threading.Tasks;
using Fusion;
using JalvoVel.Desktop.Core;
using JalvoVel.Desktop.Core.Interfaces;
using JalvoVel.Desktop.Core.Synchronizer;
using JalvoVel.Desktop.Features.ToDo;

namespace WelsaRo
{
    public class ToDoFeatureAdapter
    {
        private IHost host;
        private ProjectStorage projectStorage;

        public ToDoFeatureAdapter(IHost host)
        {
            this.host = host;
        }

        public App.Feature CreateFeature(ApplicationServices applicationServices)
        {
            var toDoFeature = new ToDoFeature(applicationServices);
            // The cast expects the storage service to be this assembly's ProjectStorage; any other
            // IProjectStorage type throws InvalidCastException.
            this.projectStorage = (ProjectStorage)applicationServices.ProjectStorage;

            // Setting null fires the storage events only when a path was already set.
            this.projectStorage.StorageFolderPath = null;
            return toDoFeature;
        }

        public void SetProject(string localStoragePath)
        {
            this.projectStorage.StorageFolderPath = localStoragePath != null ? localStoragePath : null;
        }

        public Task Refresh()
        {
            // The lambda receives the host-supplied method m and calls it with SyncTarget.Both and
            // hasChanges set to true.
            return this.host.Invoke(
                (JalvoVel_PulledEntities m) =>
                {
                    m(SyncTarget.Both, hasChanges: true);
                });
        }

        public async Task SetToDoPanelEnabled(bool isEnabled)
        {
            if (isEnabled)
            {
                // Enabling the panel and showing its tab are sent together, and the task completes
                // once both have completed.
                await Task.WhenAll(
                    this.host.Invoke((Panels_SetIsEnabled m) => m("WelsaRo.ToDoPanel", enabled: true)),
                    this.host.Invoke((Panels_SetIsTabVisible m) => m("WelsaRo.ToDoPanel", tabVisible: true)));
            }
            else
            {
                // When disabling, the hide request is awaited first, and only then are the panel
                // disabled and its tab hidden.
                await this.host.Invoke((Panels_Hide m) => m("WelsaRo.ToDoPanel"));
                await Task.WhenAll(
                    this.host.Invoke((Panels_SetIsEnabled m) => m("WelsaRo.ToDoPanel", enabled: false)),
                    this.host.Invoke((Panels_SetIsTabVisible m) => m("WelsaRo.ToDoPanel", tabVisible: false)));
            }
        }

        /// <summary>
        /// These private delegates only type the lambdas passed to host.Invoke; their parameter
        /// names match the named arguments used in the calls.
        /// </summary>
        private delegate void JalvoVel_PulledEntities(SyncTarget syncTarget, bool hasChanges);

        private delegate void Panels_Hide(string viewName);

        private delegate void Panels_SetIsEnabled(string viewName, bool enabled);

        private delegate void Panels_SetIsTabVisible(string viewName, bool tabVisible);
    }
}
