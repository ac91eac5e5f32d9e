using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.Operations;
using Tekla.Structures.Model.UI;
using WelsaRo.Interfaces;
using WelsaRo.Models;
using WelsaRo.Services;
using WelsaRo.UI;
using Xunit;

namespace Tests.WelsaRo
{
    /// <summary>The cloud folders and their reference models, from the panel (WelsaRoViewModel) and its dialogs.</summary>
    [Collection("CAD model")]
    public class ReferenceModelTests
    {
        /// <summary>Signed in (behind the refused licence) with the model bound to the project, and the panel.</summary>
        private static CloudFixture Open(out WelsaRoViewModel panel)
        {
            var cloud = new CloudFixture();
            // The model is bound before sign-in so that sign-in opens the project. Uploads and
            // alignments then use Feature.Data.Project.
            cloud.Bind();
            cloud.SignIn();
            panel = cloud.Attach<WelsaRoViewModel>(cloud.Feature.CreateWelsaRo(null));
            return cloud;
        }

        private static IRemoteFolder Folder(CloudFixture cloud, string name)
        {
            // The project has exactly one root folder, and every test folder is created under it.
            return cloud.Feature.CreateFolder(cloud.Feature.GetFoldersList(null).Result.Single(), name).Result;
        }

        /// <summary>A file in the model folder with this content.</summary>
        private static string LocalFile(CloudFixture cloud, string name, string content)
        {
            string path = Path.Combine(cloud.ModelFolder, name);
            File.WriteAllText(path, content);
            return path;
        }

        private static IRemoteFile Upload(CloudFixture cloud, IRemoteFolder folder, string name, string content)
        {
            return cloud.Feature.JalvoVelService.Upload(LocalFile(cloud, "up-" + name, content), cloud.Feature.Data.Project, folder, name).Result;
        }

        /// <summary>Attaches the folder and refreshes the panel, which lists it anew.</summary>
        private static FolderViewModel Attached(CloudFixture cloud, WelsaRoViewModel panel, IRemoteFolder folder)
        {
            // Refresh lists the folders anew. Waiting for a view model that was not in this
            // snapshot avoids returning one from before the refresh.
            var before = panel.Folders.ToList();
            cloud.Feature.AttachFolder(folder).Wait();
            panel.Refresh(null).Wait();
            FolderViewModel shown = null;
            Eventually(() => (shown = panel.Folders.FirstOrDefault(f => f.Folder.Id == folder.Id && !before.Contains(f))) != null);
            return shown;
        }

        /// <summary>Attached, then selected: its models and versions are listed with their status.</summary>
        private static FolderViewModel Show(CloudFixture cloud, WelsaRoViewModel panel, IRemoteFolder folder, int models)
        {
            var shown = Attached(cloud, panel, folder);
            CloudFixture.Execute(panel, "SelectFolder", shown);
            Eventually(() => Settled(shown, models));
            return shown;
        }

        /// <summary>Until the condition holds (at most 20 s); the lists it reads may be changing on another thread meanwhile.</summary>
        private static void Eventually(Func<bool> condition)
        {
            // 2000 tries of 10 ms is 20 s. On timeout it returns without failing, so the
            // assertions that follow report it.
            for (int i = 0; i < 2000; i++)
            {
                // Reading a list while another thread changes it throws InvalidOperationException.
                // That counts as "not yet", and the loop tries again.
                try
                {
                    if (condition())
                    {
                        return;
                    }
                }
                catch (InvalidOperationException)
                {
                }

                Thread.Sleep(10);
            }
        }

        private static bool Settled(FolderViewModel folder, int models)
        {
            var shown = folder.ReferenceModels.ToList();
            // Statuses are worked out after the list fills. The list counts as settled only with
            // the exact model count, at least one version each, and no version still Unknown.
            return shown.Count == models && shown.All(m => m.Versions.Count > 0 && m.Versions.All(v => v.Status != ReferenceModelVersionStatus.Unknown));
        }

        private static ReferenceModel[] ReferenceModels()
        {
            return new Model().GetModelObjectSelector().GetAllObjectsWithType(ModelObject.ModelObjectEnum.REFERENCE_MODEL).OfType<ReferenceModel>().ToArray();
        }

        /// <summary>In the attach dialog: the project's root, open it, create two folders, delete one, refresh (a
        /// folder made elsewhere shows), back to the parent, choose a folder; the panel attaches it, then detaches it.</summary>
        [Fact]
        public void FoldersAreCreatedDeletedAttachedAndDetached()
        {
            using (var cloud = Open(out var panel))
            {
                cloud.Dialog = viewModel =>
                {
                    var dialog = (AttachFoldersViewModel)viewModel;
                    // The dialog loads its folders in the background; at first only the project
                    // root ("Bridge") is listed.
                    Eventually(() => dialog.Folders.Count() == 1);
                    var root = dialog.Folders.Single();
                    Assert.Equal(new object[] { "Bridge", true }, new object[] { root.Name, root.RootFolder });

                    CloudFixture.Execute(dialog, "OpenFolder", root);
                    // The freshly opened root has no folders yet.
                    Eventually(() => !dialog.Folders.Any());
                    // Each new folder is added to the list where its creation ends (a pool thread here): one at a time.
                    CloudFixture.Execute(dialog, "CreateFolder", "Steel");
                    Eventually(() => dialog.Folders.Count() == 1);
                    CloudFixture.Execute(dialog, "CreateFolder", "Old");
                    Eventually(() => dialog.Folders.Count() == 2);
                    CloudFixture.Execute(dialog, "RemoveFolder", dialog.Folders.Single(f => f.Name == "Old"));
                    Eventually(() => dialog.Folders.Count() == 1);
                    // This folder is created outside the dialog, so it shows only after the
                    // dialog's Refresh.
                    cloud.Feature.CreateFolder(root, "Concrete").Wait();
                    CloudFixture.Execute(dialog, "Refresh");
                    Eventually(() => dialog.Folders.Count() == 2);
                    // Concrete comes before Steel although it was made later, so the refreshed
                    // list is not in creation order.
                    Assert.Equal(new[] { "Bridge", "Concrete", "Steel" }, new[] { dialog.CurrentFolderName }.Concat(dialog.Folders.Select(f => f.Name)).ToArray());

                    CloudFixture.Execute(dialog, "GoToParentFolder");
                    Eventually(() => dialog.Folders.Count() == 1 && dialog.Folders.First().RootFolder);
                    // At the top level, above the project root, there is no current folder name.
                    Assert.Equal(string.Empty, dialog.CurrentFolderName);

                    CloudFixture.Execute(dialog, "OpenFolder", root);
                    Eventually(() => dialog.Folders.Count() == 2);
                    CloudFixture.Execute(dialog, "DoneSelectingFolders", new Collection<object> { dialog.Folders.Single(f => f.Name == "Steel") });
                };

                CloudFixture.Execute(panel, "AttachFolders");

                var steel = cloud.Feature.GetFoldersList(cloud.Feature.GetFoldersList(null).Result.Single()).Result.Single(f => f.Name == "Steel");
                Assert.Equal("Steel", panel.Folders.Single().Name);
                // Each attached folder is recorded as a "<folder id>.folder" file in the model
                // folder's TConnect directory.
                Func<string[]> attached = () => Directory.GetFiles(Path.Combine(cloud.ModelFolder, "TConnect"), "*.folder").Select(Path.GetFileNameWithoutExtension).ToArray();
                // The attach writes its file in the background: detach only once it has ended.
                Eventually(() => attached().Length == 1 && !cloud.Feature.Data.IsBusy);
                Assert.Equal(new[] { steel.Id }, attached());

                CloudFixture.Execute(panel, "DetachFolder", panel.Folders.Single());

                Assert.Empty(panel.Folders);
                Eventually(() => attached().Length == 0);
                Assert.Empty(attached());
            }
        }

        /// <summary>The files of an attached folder that the model can reference, their versions (latest first) and
        /// their status against the model's reference models; the model's own reference models not yet published.</summary>
        [Fact]
        public void FilesAndVersionsShowTheirSyncStatus()
        {
            using (var cloud = Open(out var panel))
            {
                var steel = Folder(cloud, "Steel");
                var first = Upload(cloud, steel, "frame.ifc", "frame 1");
                Upload(cloud, steel, "frame.ifc", "frame 2");
                Upload(cloud, steel, "notes.txt", "notes");
                Upload(cloud, steel, "roof.ifc", "roof 1");
                // Versions are listed latest first, so Last() is the oldest ("frame 1").
                var older = cloud.Feature.GetFileVersionsList(first).Result.Last();
                // Downloading the older version inserts it as a reference model. The file then has
                // one version in the model and a newer one to download.
                Assert.True(cloud.Feature.DownloadFileVersion(older, "Steel"));
                // No remote file links to this reference model, so it is listed as unpublished.
                Assert.True(new ReferenceModel { Filename = LocalFile(cloud, "local.ifc", "local") }.Insert());

                // Two models: notes.txt is not a file the model can reference, so only frame.ifc
                // and roof.ifc are listed.
                var folder = Show(cloud, panel, steel, 2);

                var frame = folder.ReferenceModels.Single(m => m.Name == "frame.ifc");
                var roof = folder.ReferenceModels.Single(m => m.Name == "roof.ifc");
                // Latest first: the newer frame version waits for download, and the older one is
                // in the model.
                Assert.Equal(new[] { ReferenceModelVersionStatus.ReadyForDownload, ReferenceModelVersionStatus.InTeklaStructures }, frame.Versions.Select(v => v.Status).ToArray());
                Assert.Equal(older.File.Version, frame.Versions[1].FileVersion.File.Version);
                Assert.Equal(ReferenceModelVersionStatus.ReadyForDownload, roof.Versions.Single().Status);
                // A model's own status follows its versions' statuses and may settle later.
                Eventually(() => frame.Status == ReferenceModelStatus.ReadyForDownloadVersion);
                Assert.Equal(new[] { ReferenceModelStatus.ReadyForDownloadVersion, ReferenceModelStatus.ReadyForDownload }, new[] { frame.Status, roof.Status });
                Assert.Equal("local.ifc", panel.UnpublishedModels.Single().Name);
            }
        }

        /// <summary>The file that the model's one reference model now shows, found as the program finds it.</summary>
        private static string ModelFile(CloudFixture cloud)
        {
            return cloud.Feature.TeklaStructuresService.GetAbsolutePath(ReferenceModels().Single().ActiveFilePath);
        }

        /// <summary>Downloading a version inserts it at the alignment and scale stored with it; downloading the next
        /// version points the same reference model at it, and syncing the first again switches back to it.</summary>
        [Fact]
        public void DownloadInsertsAtTheStoredAlignmentThenPointsTheLinkedModelAtTheNextVersion()
        {
            using (var cloud = Open(out var panel))
            {
                var steel = Folder(cloud, "Steel");
                var first = Upload(cloud, steel, "frame.ifc", "frame 1");
                // The X axis lies along world Y and the Y axis along world -X, a quarter turn
                // about Z. Origin is (1000, 2000, 300) and scale 2.
                var alignment = new ReferenceModelAlignment { AxisX = new Vector3(0, 1, 0), AxisY = new Vector3(-1, 0, 0), AxisZ = new Vector3(0, 0, 1), Origin = new Vector3(1000, 2000, 300), Scale = 2 };
                cloud.Feature.JalvoVelService.SetAlignment(cloud.Feature.Data.Project, first.Id, first.Version, alignment);
                var frame = Show(cloud, panel, steel, 1).ReferenceModels.Single();

                panel.SyncReferenceModelVersion(frame.Versions.Single());

                var inserted = ReferenceModels().Single();
                var placement = inserted.GetCoordinateSystem();
                // The inserted model takes the stored placement: origin (1000, 2000, 300), AxisX
                // (0, 1) and scale 2.
                Assert.Equal(new[] { 1000.0, 2000, 300, 0, 1, 2 }, new[] { placement.Origin.X, placement.Origin.Y, placement.Origin.Z, placement.AxisX.X, placement.AxisX.Y, inserted.Scale });
                Eventually(() => frame.Versions.Single().Status == ReferenceModelVersionStatus.InTeklaStructures);
                Assert.Equal(ReferenceModelVersionStatus.InTeklaStructures, frame.Versions.Single().Status);

                Upload(cloud, steel, "frame.ifc", "frame 2");
                // Listed anew so the new upload appears; Versions[0] is now "frame 2".
                frame = Show(cloud, panel, steel, 1).ReferenceModels.Single();
                Assert.Equal(ReferenceModelVersionStatus.ReadyForDownload, frame.Versions[0].Status);

                panel.SyncReferenceModelVersion(frame.Versions[0]);

                var pointed = ReferenceModels().Single();
                // The same reference model (same GUID) now shows the new version's revision. Its
                // position from the first insert, X = 1000, is kept.
                Assert.Equal(new object[] { inserted.Identifier.GUID, frame.Versions[0].FileVersion.Hash, 1000.0 }, new object[] { pointed.Identifier.GUID, pointed.GetCurrentRevision().Hash, pointed.Position.X });
                // Both versions are revisions of that one reference model.
                Assert.Equal(2, pointed.GetRevisions().Count);
                Eventually(() => frame.Versions[1].Status == ReferenceModelVersionStatus.NotInTeklaStructures);

                panel.SyncReferenceModelVersion(frame.Versions[1]);

                // Switching back to the older revision is not finished when the call returns.
                Eventually(() => ReferenceModels().Single().GetCurrentRevision().Hash == frame.Versions[1].FileVersion.Hash);
                Assert.Equal(frame.Versions[1].FileVersion.Hash, ReferenceModels().Single().GetCurrentRevision().Hash);
            }
        }

        /// <summary>A version downloaded over a longer file at its place (an earlier copy changed since) holds just the
        /// downloaded content.</summary>
        [Fact]
        public void ADownloadOverALongerLocalCopyHoldsJustTheDownloadedContent()
        {
            // A unique temporary model folder, removed in finally whatever the outcome.
            string model = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "download-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                var local = new LocalFilesService();
                local.InitializeModelPath(model);
                var file = new RemoteFile { Id = "f1", Name = "frame.ifc", Version = "v1" };
                // In ASCII each character is one byte, so content.Length is the byte count.
                Action<Stream> download(string content) => stream => stream.Write(Encoding.ASCII.GetBytes(content), 0, content.Length);
                // The longer content starts with the shorter one ("frame 1"). Only cutting the
                // file to the new length leaves exactly "frame 1"; writing over the start alone
                // would still read "frame 1 changed here".
                string path = local.CompleteVersionDownload(file, file.Version, download("frame 1 changed here"));

                local.CompleteVersionDownload(file, file.Version, download("frame 1"));

                Assert.Equal("frame 1", File.ReadAllText(path));
            }
            finally
            {
                Directory.Delete(model, true);
            }
        }

        /// <summary>When the linked reference model was deleted from the model, the link is dropped and the file is
        /// offered for download again, which inserts it anew.</summary>
        [Fact]
        public void AFileWhoseReferenceModelWasDeletedIsOfferedForDownloadAgain()
        {
            using (var cloud = Open(out var panel))
            {
                var steel = Folder(cloud, "Steel");
                var file = Upload(cloud, steel, "frame.ifc", "frame 1");
                Assert.True(cloud.Feature.DownloadFileVersion(cloud.Feature.GetFileVersionsList(file).Result.Single(), "Steel"));
                var deleted = ReferenceModels().Single();
                // The reference model is deleted from the model while the file's link to it still
                // stands.
                Assert.True(deleted.Delete());

                var frame = Show(cloud, panel, steel, 1).ReferenceModels.Single();

                Assert.Equal(ReferenceModelVersionStatus.ReadyForDownload, frame.Versions.Single().Status);
                // Guid.Empty: the file no longer links to any reference model.
                Assert.Equal(Guid.Empty, cloud.Feature.LocalFilesService.GetReferenceModelId(file));

                panel.SyncReferenceModelVersion(frame.Versions.Single());

                // The sync inserts a new reference model with a new GUID and links the file to it.
                Assert.NotEqual(deleted.Identifier.GUID, ReferenceModels().Single().Identifier.GUID);
                Assert.Equal(ReferenceModels().Single().Identifier.GUID, cloud.Feature.LocalFilesService.GetReferenceModelId(file));
            }
        }

        /// <summary>A linked reference model changed in the model is offered for upload, and uploads as the file's
        /// new version with the alignment it now has.</summary>
        [Fact]
        public void AChangedReferenceModelUploadsAsANewVersionWithItsAlignment()
        {
            using (var cloud = Open(out var panel))
            {
                var steel = Folder(cloud, "Steel");
                var file = Upload(cloud, steel, "frame.ifc", "frame 1");
                Assert.True(cloud.Feature.DownloadFileVersion(cloud.Feature.GetFileVersionsList(file).Result.Single(), "Steel"));
                var changed = ReferenceModels().Single();
                // A new file and position make the linked reference model differ from the
                // downloaded version.
                changed.Filename = LocalFile(cloud, "frame-changed.ifc", "frame 1 changed");
                changed.Position = new Point(500, 0, 0);
                Assert.True(changed.Modify());
                var frame = Show(cloud, panel, steel, 1).ReferenceModels.Single();
                // Only one version is remote; the first entry is the local change waiting for
                // upload.
                Assert.Equal(new[] { ReferenceModelVersionStatus.ReadyForUpload, ReferenceModelVersionStatus.NotInTeklaStructures }, frame.Versions.Select(v => v.Status).ToArray());

                panel.SyncReferenceModelVersion(frame.Versions[0]);

                var versions = cloud.Feature.GetFileVersionsList(file).Result;
                Assert.Equal(2, versions.Count);
                // After the upload the listed versions match the remote ones, in the same order.
                Assert.Equal(new[] { versions[0].File.Version, versions[1].File.Version }, frame.Versions.Select(v => v.FileVersion.File.Version).ToArray());
                var alignment = cloud.Feature.JalvoVelService.GetAlignment(cloud.Feature.Data.Project, file.Id, versions[0].File.Version);
                // The new version's alignment carries the position set above (500, 0, 0) and the
                // scale 1 the model has.
                Assert.Equal(new[] { 500.0, 0, 0, 1 }, new[] { alignment.Origin.X, alignment.Origin.Y, alignment.Origin.Z, alignment.Scale });
                Assert.True(File.Exists(ModelFile(cloud)));
            }
        }

        /// <summary>A reference model of the model that no file links to is published into the current folder.</summary>
        [Fact]
        public void AnUnpublishedReferenceModelIsPublishedIntoTheCurrentFolder()
        {
            using (var cloud = Open(out var panel))
            {
                var steel = Folder(cloud, "Steel");
                Assert.True(new ReferenceModel { Filename = LocalFile(cloud, "local.ifc", "local"), Position = new Point(700, 0, 0) }.Insert());
                // The folder has no files yet, so zero models are expected.
                var folder = Show(cloud, panel, steel, 0);
                // The unpublished list is filled after the folder settles.
                Eventually(() => panel.UnpublishedModels.Any());
                var unpublished = panel.UnpublishedModels.Single();

                panel.PublishModel(unpublished);

                var file = cloud.Feature.GetFilesList(steel).Result.Single();
                Assert.Equal(new[] { "local.ifc", file.Id }, new[] { file.Name, folder.ReferenceModels.Single().File.Id });
                Assert.Empty(panel.UnpublishedModels);
                Assert.Equal(unpublished.Id, cloud.Feature.LocalFilesService.GetReferenceModelId(file));
                // The published version's alignment takes the reference model's position, X = 700.
                Assert.Equal(700, cloud.Feature.JalvoVelService.GetAlignment(cloud.Feature.Data.Project, file.Id, file.Version).Origin.X);
                Assert.True(File.Exists(ModelFile(cloud)));
            }
        }

        /// <summary>Export to a folder that is not the selected one (here none is): a new name uploads the model's IFC,
        /// the same name again is refused, and the file's export makes a new version with the stored settings.</summary>
        [Fact]
        public void TheModelIsExportedUnderANewNameThenAsANewVersion()
        {
            using (var cloud = Open(out var panel))
            {
                // The export looks for its settings files in the model's attributes folder.
                Directory.CreateDirectory(Path.Combine(cloud.ModelFolder, "attributes"));
                Assert.True(new Beam { StartPoint = new Point(0, 0, 0), EndPoint = new Point(6000, 0, 0), Name = "B1", Profile = { ProfileString = "HEA200" }, Material = { MaterialString = "S235" } }.Insert());
                var steel = Folder(cloud, "Steel");
                var folder = Attached(cloud, panel, steel);
                // The export dialog is answered with the name "Frame", which uploads as
                // "Frame.ifc".
                cloud.Dialog = viewModel => CloudFixture.Execute(viewModel, "CreateExport", "Frame");

                panel.Export(folder);

                var file = cloud.Feature.GetFilesList(steel).Result.Single();
                Assert.Equal(new object[] { "Frame.ifc", true }, new object[] { file.Name, file.CanExport });
                // The second export is only tried once the panel lists the exported file.
                Eventually(() => Settled(folder, 1));

                panel.Export(folder);

                // The same name is refused, and the file keeps its one version.
                Assert.Equal(cloud.Text("JalvoVel.ExportUniqueName"), cloud.Messages.Last());
                Assert.Single(cloud.Feature.GetFileVersionsList(file).Result);

                panel.ExportVersion(folder.ReferenceModels.Single());

                Assert.Equal(2, cloud.Feature.GetFileVersionsList(file).Result.Count);
            }
        }

        /// <summary>A failed export uploads nothing and says why: the code's text (with its detail) in a message, or a
        /// failed upload on the message bar.</summary>
        [Theory]
        [InlineData("Frame", "Base", false, "JalvoVel.StandardFileMissing", " : Base")]
        [InlineData("", "", false, "FAIL_EXPORT_IFC_SETTINGS", "")]
        [InlineData("Frame", "", true, null, "")]
        public void AFailedExportIsReported(string name, string standardFile, bool folderDeleted, string message, string detail)
        {
            using (var cloud = Open(out var panel))
            {
                // The standard settings file "Base" is written here and deleted from within the
                // dialog once chosen. The export then finds it missing, and its detail reads " :
                // Base".
                string standard = Path.Combine(cloud.ModelFolder, "attributes", "Base.IFCExportPlugin.MainDialog.xml");
                Directory.CreateDirectory(Path.GetDirectoryName(standard));
                File.WriteAllText(standard, "<settings/>");
                var steel = Folder(cloud, "Steel");
                var folder = Attached(cloud, panel, steel);
                cloud.Dialog = viewModel =>
                {
                    var dialog = (ExportSettingsDialogViewModel)viewModel;
                    // The list must hold exactly one entry equal to the case's standard file, the
                    // empty name included.
                    dialog.ChosenStandardFile = dialog.StandardFileList.Single(f => f == standardFile);
                    CloudFixture.Execute(dialog, "CreateExport", name);
                    File.Delete(standard);
                };
                // With the folder deleted remotely the export itself runs, and only the upload
                // fails.
                if (folderDeleted)
                {
                    cloud.Feature.DeleteFolder(steel).Wait();
                }

                // The prompt is cleared so the assertion reads only what this export put there.
                Operation.DisplayPrompt(string.Empty);

                panel.Export(folder);

                // Skip(1) passes over the refused-licence message from sign-in.
                Assert.Equal(message == null ? null : cloud.Text(message) + detail, cloud.Messages.Skip(1).SingleOrDefault());
                Assert.Equal(message == null ? cloud.Text("JalvoVel.GenericErrorMessage") : string.Empty, Operation.Prompt);
                // Nothing was uploaded, so the project folder has no item directories.
                Assert.False(Directory.Exists(Path.Combine(cloud.ProjectFolder, "items")) && Directory.GetDirectories(Path.Combine(cloud.ProjectFolder, "items")).Any());
            }
        }

        /// <summary>Deleting a model of the folder deletes its remote file, with all its versions.</summary>
        [Fact]
        public void DeletingAModelDeletesItsRemoteFile()
        {
            using (var cloud = Open(out var panel))
            {
                var steel = Folder(cloud, "Steel");
                var file = Upload(cloud, steel, "frame.ifc", "frame 1");
                Upload(cloud, steel, "frame.ifc", "frame 2");
                var folder = Show(cloud, panel, steel, 1);

                panel.DeleteReferenceModel(folder.ReferenceModels.Single());

                // The confirmation names the file being deleted.
                Assert.Equal(string.Format(cloud.Text("JalvoVel.DeleteModel"), "frame.ifc"), cloud.Messages.Last());
                Assert.Empty(folder.ReferenceModels);
                // The remote record is removed in the background, after the call returns.
                Eventually(() => !File.Exists(Path.Combine(cloud.ProjectFolder, "items", file.Id + ".json")));
                Assert.Empty(cloud.Feature.GetFilesList(steel).Result);
            }
        }

        /// <summary>The reference model linked to a file is selected in the model, and the view zooms to it.</summary>
        [Fact]
        public void TheLinkedReferenceModelIsSelectedAndZoomedTo()
        {
            using (var cloud = Open(out var panel))
            {
                var steel = Folder(cloud, "Steel");
                var file = Upload(cloud, steel, "frame.ifc", "frame 1");
                cloud.Feature.JalvoVelService.SetAlignment(cloud.Feature.Data.Project, file.Id, file.Version,
                    new ReferenceModelAlignment { AxisX = new Vector3(1, 0, 0), AxisY = new Vector3(0, 1, 0), AxisZ = new Vector3(0, 0, 1), Origin = new Vector3(1000, 2000, 300), Scale = 1 });
                Assert.True(cloud.Feature.DownloadFileVersion(cloud.Feature.GetFileVersionsList(file).Result.Single(), "Steel"));
                var frame = Show(cloud, panel, steel, 1).ReferenceModels.Single();
                // Zooming needs an open view; every view is closed in finally so later tests start
                // without one.
                var view = ViewHandler.Open(new Tekla.Structures.Model.UI.View());
                try
                {
                    panel.SelectModel(frame);
                    // Selection in the model shows up after the call returns.
                    Eventually(() => new ModelObjectSelector().GetSelectedObjects().MoveNext());
                    var selected = new ModelObjectSelector().GetSelectedObjects().OfType<ReferenceModel>().Single();
                    Assert.Equal(ReferenceModels().Single().Identifier.GUID, selected.Identifier.GUID);

                    panel.ZoomToModel(frame);

                    Eventually(() => view.DisplayCoordinateSystem.Origin.Z != 10000);
                    // The zoom centres the view on the reference model's stored origin (1000,
                    // 2000, 300).
                    Assert.Equal(new[] { 1000.0, 2000, 300 }, new[] { view.DisplayCoordinateSystem.Origin.X, view.DisplayCoordinateSystem.Origin.Y, view.DisplayCoordinateSystem.Origin.Z });
                }
                finally
                {
                    ViewHandler.CloseAll();
                }
            }
        }

    }
}
