using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Tekla.Structures.Model;
using WelsaRo.UI;
using Xunit;

namespace Tests.WelsaRo
{
    [Collection("CAD model")]
    public class ProjectTests
    {
        /// <summary>
        /// Reads the binding stored as a user property of the open model's project info. After an
        /// attach it reads "&lt;project id&gt;;&lt;region&gt;" and after a detach an empty string.
        /// </summary>
        private static string Binding()
        {
            string value = null;
            new Model().GetProjectInfo().GetUserProperty("__BRIMETOHUBID", ref value);
            return value;
        }

        /// <summary>Attach through the dialog (region, then its project), then detach, from the panel's one command.</summary>
        [Fact]
        public async Task AttachThenDetachTheProjectStoresTheBindingWithTheModel()
        {
            using (var cloud = new CloudFixture())
            {
                cloud.SignIn();
                var panel = cloud.Attach<WelsaRoViewModel>(cloud.Feature.CreateWelsaRo(null));
                cloud.Dialog = viewModel =>
                {
                    var dialog = (AttachProjectViewModel)viewModel;
                    dialog.SelectedRegion = CloudFixture.Region;
                    CloudFixture.Execute(dialog, "DoneSelectingProject", new Collection<object> { dialog.SelectedProject });
                };

                // The panel's one command toggles the binding. With no project attached it opens
                // the attach dialog that the handler above answers.
                await panel.AttachDetachProject(null);

                Assert.Equal(cloud.ProjectId + ";" + CloudFixture.Region, Binding());
                Assert.Equal(new[] { cloud.ProjectId, "Bridge" }, new[] { cloud.Feature.Data.Project.Id, cloud.Feature.Data.Project.Name });

                // The same command again: now that a project is attached, it detaches it.
                await panel.AttachDetachProject(null);

                Assert.Equal(string.Empty, Binding());
                Assert.Null(cloud.Feature.Data.Project);
            }
        }

        /// <summary>After sign-in the bound project opens; a deleted one (404) is detached with a message, one the user
        /// lost access to (403) is detached when the user agrees.</summary>
        [Theory]
        [InlineData(true, true, null)]
        [InlineData(false, true, "JalvoVel.AttachedProjectHasBeenRemoved")]
        [InlineData(true, false, "JalvoVel.NoPermissionToAttachedProject")]
        public void SignInOpensTheBoundProject(bool exists, bool access, string message)
        {
            using (var cloud = new CloudFixture())
            {
                // "gone" is an id that no project has, which gives the deleted-project (404) case.
                string projectId = exists ? cloud.ProjectId : "gone";
                if (!access)
                {
                    // The project is re-added under another user, so it exists but the signed-in
                    // user has no access (the 403 case).
                    cloud.AddProject(projectId, "Bridge", "u-bob");
                }

                cloud.Bind(projectId);
                // Only the two-button question, whether to detach from the project without access,
                // is answered Yes. Other dialogs get no answer.
                cloud.Answer = dialog => dialog.ButtonKeys.Length == 2 ? "JalvoVel.Yes" : null;

                cloud.SignIn();

                Assert.Equal(message == null ? projectId : null, cloud.Feature.Data.Project?.Id);
                Assert.Equal(message == null ? projectId + ";" + CloudFixture.Region : string.Empty, Binding());
                // When the bound project opens, the refused licence is the one message. Otherwise
                // the removal or permission message comes first, then a second message.
                Assert.Equal(message == null ? 1 : 2, cloud.Messages.Count);
                Assert.StartsWith(cloud.Text(message ?? "JalvoVel.ErrorAuthorizationFailedNoLicense"), cloud.Messages[0]);
            }
        }
    }
}
