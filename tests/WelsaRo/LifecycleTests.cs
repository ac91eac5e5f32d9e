using Tekla.Structures;
using Xunit;

namespace Tests.WelsaRo
{
    [Collection("CAD model")]
    public class LifecycleTests
    {
        /// <summary>Loading a model in the CAD program restarts the program (RestartApplication, then the host's restart).</summary>
        [Fact]
        public void ModelReloadRestartsTheProgram()
        {
            using (var cloud = new CloudFixture())
            {
                TeklaStructures.Model.RaiseLoaded();

                Assert.Equal(new[] { 1, 0 }, new[] { cloud.HostRestarts, cloud.HostShutdowns });
            }
        }

        /// <summary>Without a model open in the CAD program the program tells so and shuts down at start.</summary>
        [Fact]
        public void NoOpenModelShutsTheProgramDownAtStart()
        {
            using (var cloud = new CloudFixture(openModel: false))
            {
                Assert.Equal(new[] { cloud.Text("JalvoVel.NoConnectionTS") }, cloud.Messages);
                Assert.Equal(1, cloud.HostShutdowns);
            }
        }
    }
}
