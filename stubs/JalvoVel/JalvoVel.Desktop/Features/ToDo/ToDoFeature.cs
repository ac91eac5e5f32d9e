// Stands in for the cloud service's desktop to-do feature: a plain Fusion feature (no panel) over the project's local to-do storage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fusion;
using JalvoVel.Data;
using JalvoVel.Data.Models;
using JalvoVel.Desktop.Core.Interfaces;
using JalvoVel.Desktop.Core.Synchronizer;

namespace JalvoVel.Desktop.Features.ToDo
{
    public class ToDoFeature : App.Feature
    {
        private readonly ApplicationServices applicationServices;

        public ToDoFeature(ApplicationServices applicationServices)
        {
            this.applicationServices = applicationServices;
            this.Todos = new List<Data.Models.ToDo>();
            applicationServices.ProjectStorage.StorageFolderPathChanged += (sender, e) => this.Reload();
        }

        private delegate void JalvoVel_PushEntities(string storagePath);

        /// <summary>The to-dos of the current project's local storage, as last read.</summary>
        public IList<Data.Models.ToDo> Todos { get; private set; }

        /// <summary>Called after a pull; reads the to-dos again when it brought changes.</summary>
        [PublishedMethod(InvokeIn.UI)]
        public void JalvoVel_PulledEntities(SyncTarget syncTarget, bool hasChanges)
        {
            if (hasChanges)
            {
                this.Reload();
            }
        }

        /// <summary>
        /// Makes a to-do with a view of the host (and its preview) in the local storage and asks
        /// the host to push it; null when the host makes no view or no project is open.
        /// </summary>
        public async Task<Data.Models.ToDo> CreateToDoAsync(string title)
        {
            string path = this.applicationServices.ProjectStorage.StorageFolderPath;
            if (path == null || !Storage.Exists(path))
            {
                return null;
            }

            View view = await this.applicationServices.ViewServices.CreateViewAsync();
            if (view == null)
            {
                return null;
            }

            var toDo = new Data.Models.ToDo { Title = title };
            using (var storage = new Storage(path))
            {
                storage.Views.Save(view);
                byte[] preview = this.applicationServices.ViewServices.GetViewPreview();
                if (preview != null)
                {
                    storage.Thumbnails.Save(view.Identifier, preview);
                }

                toDo.ViewIdentifier = view.Identifier;
                storage.Todos.Save(toDo);
            }

            this.Reload();
            await this.Host.Invoke((JalvoVel_PushEntities m) => m(path));
            return toDo;
        }

        /// <summary>Restores the to-do's view in the host.</summary>
        public Task<IDisposable> OpenViewAsync(Data.Models.ToDo toDo)
        {
            using (var storage = new Storage(this.applicationServices.ProjectStorage.StorageFolderPath))
            {
                View view = storage.Views.Get(toDo.ViewIdentifier);
                return this.applicationServices.ViewServices.LoadViewToWorkspaceAsync(view, ActionWithUnneededModels.Keep);
            }
        }

        private void Reload()
        {
            string path = this.applicationServices.ProjectStorage.StorageFolderPath;
            if (path == null || !Storage.Exists(path))
            {
                this.Todos = new List<Data.Models.ToDo>();
                return;
            }

            using (var storage = new Storage(path))
            {
                this.Todos = storage.Todos.GetAll().OrderBy(toDo => toDo.ModifiedOn).ToList();
            }
        }
    }
}
