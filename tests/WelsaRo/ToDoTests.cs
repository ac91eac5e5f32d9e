using System;
using System.IO;
using System.Linq;
using Fusion;
using JalvoVel.Data;
using JalvoVel.Data.Models;
using Xunit;

namespace Tests.WelsaRo
{
    [Collection("CAD model")]
    public class ToDoTests
    {
        private delegate void JalvoVel_PushEntities(string storagePath);

        private delegate void JalvoVel_TodosChanged();

        private static string[] Titles(CloudFixture cloud) => cloud.ToDo.Todos.Select(t => t.Title).OrderBy(t => t).ToArray();

        private static string[] CloudTodos(CloudFixture cloud)
        {
            string folder = Path.Combine(cloud.ProjectFolder, "sync", "todos");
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

                CloudFixture.Until(() => CloudTodos(cloud).Length == 2 && !cloud.Feature.Data.IsBusy);
                Assert.Equal(2, CloudTodos(cloud).Length);
                Assert.Equal(new[] { "Check the bolts", "Fix the base plate" }, Titles(cloud));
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

                cloud.Feature.DetachProject().Wait();

                Assert.Empty(cloud.ToDo.Todos);
            }
        }
    }
}
