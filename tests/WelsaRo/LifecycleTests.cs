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

        /// <summary>The program ends its process: with exit code 1 when the CAD program closes, and with -1 when the user
        /// keeps a bound project that they lost access to (403). Tests.exe runs as a program of its own (Main below), so
        /// that the exit ends that process.</summary>
        [Theory]
        [InlineData("closed", 1)]
        [InlineData("declined", 255)]
        public void TheProgramEndsItsProcess(string scenario, int exitCode)
        {
            // The program's temporary files (it ends before it removes them) go to a folder of this test.
            var start = new ProcessStartInfo("mono", "\"" + typeof(LifecycleTests).Assembly.Location + "\" " + scenario) { UseShellExecute = false, RedirectStandardError = true };
            start.EnvironmentVariables["TMPDIR"] = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "exit-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                using (Process process = Process.Start(start))
                {
                    string error = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    Assert.Equal(new object[] { exitCode, string.Empty }, new object[] { process.ExitCode, error });
                }
            }
            finally
            {
                Directory.Delete(start.EnvironmentVariables["TMPDIR"], true);
            }
        }

        /// <summary>Tests.exe as a program, in the scenario its argument names.</summary>
        public static int Main(string[] args)
        {
            if (args[0] == "closed")
            {
                // The program's model events are registered in a model, then the CAD program closes.
                Environment.SetEnvironmentVariable("MODEL_FOLDER", Path.GetTempPath());
                new TeklaStructuresService(new Fusion.Host()).RegisterModelEventActions(() => { }, () => { }, () => { });
                TeklaStructures.RaiseClosed();
            }
            else
            {
                // In a domain with its own copy of app.config, which the cloud fixture writes to.
                AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
                string config = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".config");
                File.Copy(setup.ConfigurationFile, config);
                setup.ConfigurationFile = config;
                AppDomain.CreateDomain(args[0], null, setup).DoCallBack(() =>
                {
                    using (var cloud = new CloudFixture())
                    {
                        cloud.AddProject(cloud.ProjectId, "Bridge", "u-bob");
                        cloud.Bind();
                        cloud.Answer = dialog => dialog.ButtonKeys.Length == 2 ? "JalvoVel.No" : null;
                        cloud.SignIn();
                    }
                });
            }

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
