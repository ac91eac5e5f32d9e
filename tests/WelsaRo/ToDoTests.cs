using System;
using System.Collections;
using System.IO;
using System.Linq;
using Fusion;
using JalvoVel.Data;
using JalvoVel.Data.Models;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using WelsaRo.Utils;
using Xunit;
using View = Tekla.Structures.Model.UI.View;

namespace Tests.WelsaRo
{
    /// <summary>
    /// xUnit runs tests in the same collection one after another, so these tests never touch the
    /// CAD model at the same time.
    /// </summary>
    [Collection("CAD model")]
    public class ToDoTests
    {
        private delegate void JalvoVel_PushEntities(string storagePath);

        private delegate void JalvoVel_TodosChanged();

        /// <summary>
        /// Sorted so the asserts do not depend on list order; expected arrays must be in ordinal
        /// order too.
        /// </summary>
        private static string[] Titles(CloudFixture cloud) => cloud.ToDo.Todos.Select(t => t.Title).OrderBy(t => t).ToArray();

        private static string[] CloudTodos(CloudFixture cloud)
        {
            string folder = Path.Combine(cloud.ProjectFolder, "sync", "todos");
            // Before the first push the folder may not exist, which counts as zero files.
            return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
        }

        /// <summary>Sign-in opens the bound project and pulls its to-dos; a local to-do is pushed when the to-do feature
        /// asks (JalvoVel_PushEntities) or tells of a change (JalvoVel_TodosChanged).</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ToDosArePulledAtSignInAndLocalOnesPushed(bool pushEntities)
        {
            using (var cloud = new CloudFixture())
            {
                // Written before Bind and SignIn so the pull at sign-in finds it.
                CloudFixture.WriteJson(Path.Combine(cloud.ProjectFolder, "sync", "todos", "t1.json"), new { Identifier = "t1", ModifiedOn = DateTimeOffset.UtcNow, Title = "Check the bolts" });
                cloud.Bind();
                cloud.SignIn();

                Assert.Equal(new[] { "Check the bolts" }, Titles(cloud));

                string storagePath = cloud.Feature.JalvoVelService.GetLocalStorage(cloud.ProjectId);
                using (var storage = new Storage(storagePath))
                {
                    storage.Todos.Save(new ToDo { Title = "Fix the base plate" });
                }

                if (pushEntities)
                {
                    cloud.Host.Invoke((JalvoVel_PushEntities m) => m(storagePath));
                }
                else
                {
                    cloud.Host.Invoke((JalvoVel_TodosChanged m) => m());
                }

                // The push completes in the background. Waiting for IsBusy to clear as well keeps
                // Titles from being read in the middle of a sync.
                CloudFixture.Until(() => CloudTodos(cloud).Length == 2 && !cloud.Feature.Data.IsBusy);
                // This repeats the count so the test fails if the wait ended without reaching it.
                Assert.Equal(2, CloudTodos(cloud).Length);
                Assert.Equal(new[] { "Check the bolts", "Fix the base plate" }, Titles(cloud));
            }
        }

        /// <summary>A to-do's view: the selected objects are exported to the project's to-do folder and uploaded, and the
        /// view holds that model, the selection and the snapshot as its preview.</summary>
        [Fact]
        public void ToDoViewExportsTheSelectionToTheToDoFolder()
        {
            byte[] snapshot = { 1, 2, 3 };
            using (var cloud = new CloudFixture(screenshot: snapshot))
            {
                cloud.Bind();
                cloud.SignIn();
                // Single() requires the project to have exactly one root folder.
                var folder = cloud.Feature.CreateFolder(cloud.Feature.GetFoldersList(null).Result.Single(), "TeklaStructures-ToDos").Result;
                Directory.CreateDirectory(Path.Combine(cloud.ModelFolder, "attributes"));
                var beam = new Beam { StartPoint = new Point(0, 0, 0), EndPoint = new Point(1000, 0, 0) };
                beam.Insert();
                // The selection and an open view must exist before CreateViewAsync, which captures
                // both.
                new ModelObjectSelector().Select(new ArrayList { beam });
                ViewHandler.Open(new View(), select: true);
                var viewServices = cloud.Feature.InitializeApplicationservices().ViewServices;

                var view = viewServices.CreateViewAsync().Result;

                // Exactly one exported file is expected in the to-do folder.
                var file = Assert.Single(cloud.Feature.JalvoVelService.GetFiles(cloud.Feature.Data.Project, folder));
                Assert.StartsWith("Tekla Structures ToDo-", file.Name);
                Assert.Equal(file.Id, Assert.Single(view.Models).Identifier);
                Assert.Equal(beam.Identifier.GUID, IfcGuid.FromIfcGuid(((ModelElementIdState)Assert.Single(view.ElementStates)).SourceId));
                Assert.Equal(snapshot, viewServices.GetViewPreview());
            }
        }

        /// <summary>With the project detached the to-do panel has no storage and lists nothing.</summary>
        [Fact]
        public void DetachingTheProjectEmptiesTheToDoList()
        {
            using (var cloud = new CloudFixture())
            {
                CloudFixture.WriteJson(Path.Combine(cloud.ProjectFolder, "sync", "todos", "t1.json"), new { Identifier = "t1", ModifiedOn = DateTimeOffset.UtcNow, Title = "Check the bolts" });
                cloud.Bind();
                cloud.SignIn();

                // Wait() blocks until the detach finishes, so the list is checked afterwards.
                cloud.Feature.DetachProject().Wait();

                Assert.Empty(cloud.ToDo.Todos);
            }
        }
    }
}
