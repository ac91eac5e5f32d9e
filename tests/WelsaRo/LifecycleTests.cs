using System;
using System.Diagnostics;
using System.IO;
using Tekla.Structures;
using WelsaRo.Services;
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

        /// <summary>In a multi-user model (marked by a file in its folder) the first load only records the model: a
        /// reload of the same model does not restart the program, another model does.</summary>
        [Fact]
        public void MultiUserModelRestartsOnlyForAnotherModel()
        {
            using (var cloud = new CloudFixture())
            {
                string other = cloud.ModelFolder + "2";
                foreach (string folder in new[] { cloud.ModelFolder, other })
                {
                    Directory.CreateDirectory(folder);
                    File.WriteAllText(Path.Combine(folder, ".This_is_multiuser_model"), string.Empty);
                }

                TeklaStructures.Model.RaiseLoaded();
                TeklaStructures.Model.RaiseLoaded();
                Environment.SetEnvironmentVariable("MODEL_FOLDER", other);
                TeklaStructures.Model.RaiseLoaded();

                Assert.Equal(1, cloud.HostRestarts);
            }
        }

        /// <summary>Closing the CAD program ends the program with exit code 1. Tests.exe runs as a program of its own
        /// (Main below), so that the exit ends that process.</summary>
        [Fact]
        public void ClosingTheCadProgramEndsTheProgram()
        {
            using (Process process = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(LifecycleTests).Assembly.Location + "\"") { UseShellExecute = false, RedirectStandardError = true }))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(new object[] { 1, string.Empty }, new object[] { process.ExitCode, error });
            }
        }

        /// <summary>Tests.exe as a program: registers the program's model events in a model, then the CAD program closes.</summary>
        public static int Main()
        {
            Environment.SetEnvironmentVariable("MODEL_FOLDER", Path.GetTempPath());
            new TeklaStructuresService(new Fusion.Host()).RegisterModelEventActions(() => { }, () => { }, () => { });
            TeklaStructures.RaiseClosed();
            return 0;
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
