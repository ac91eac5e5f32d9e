using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using global::WelsaRo;
using WelsaRo.Models;
using WelsaRo.Services;
using Xunit;

namespace Tests.WelsaRo
{
    [Collection("CAD model")]
    public class SignInTests
    {
        /// <summary>Sign in, the refused licence, then closing the window (WelsaRoApp.Stopping), which signs out
        /// unless the sign-in was saved.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SignInIsRefusedTheLicenceAndClosingSignsOutUnlessSaved(bool saved)
        {
            using (var cloud = new CloudFixture { SaveSignIn = saved })
            {
                cloud.SignIn();

                Assert.Equal(new object[] { true, CloudFixture.UserName, true }, new object[] { cloud.Connectivity.Online, cloud.Connectivity.DisplayName, cloud.Feature.Data.UserLoggedIn });
                Assert.Equal(new[] { cloud.Text("JalvoVel.ErrorAuthorizationFailedNoLicense") }, cloud.Messages);
                Assert.Equal(1, cloud.AppShutdowns);
                Assert.Null(cloud.Connectivity.AuthorizationToken);

                StartTests.NewApp(cloud.Host, cloud.Provider).RaiseStopping(new System.ComponentModel.CancelEventArgs());

                Assert.Equal(new object[] { saved, saved ? CloudFixture.UserName : null, saved, saved }, new object[] { cloud.Connectivity.Online, cloud.Connectivity.DisplayName, cloud.Connectivity.AuthenticationToken != null, cloud.Feature.Data.UserLoggedIn });
                Assert.Single(cloud.Messages);
            }
        }

        /// <summary>A cloud that refuses the user (unknown id token, or no licence for the service), or a bound project
        /// that cannot be opened (its region is gone), fails the sign-in with the generic message; the feature is left
        /// logged out and the licence is not asked.</summary>
        [Theory]
        [InlineData("id.someone-else", false, null)]
        [InlineData("id.ann", true, null)]
        [InlineData("id.ann", false, "asia")]
        public void CloudRefusalFailsTheSignIn(string idToken, bool unlicensed, string boundRegion)
        {
            using (var cloud = new CloudFixture())
            {
                if (boundRegion != null)
                {
                    new Tekla.Structures.Model.Model().GetProjectInfo().SetUserProperty("__BRIMETOHUBID", cloud.ProjectId + ";" + boundRegion);
                }

                CloudFixture.WriteJson(System.IO.Path.Combine(CloudFixture.CloudFolder, "users.json"), new[]
                {
                    new { Id = CloudFixture.UserId, IdToken = idToken, FirstName = "Ann", LastName = "Lee", Unlicensed = unlicensed }
                });

                cloud.SignIn();

                Assert.Equal(new[] { cloud.Text("JalvoVel.GenericErrorMessage") }, cloud.Messages);
                Assert.Equal(new object[] { false, 0 }, new object[] { cloud.Feature.Data.UserLoggedIn, cloud.AppShutdowns });
            }
        }

        /// <summary>A cloud service whose sign-in answers false, without an error.</summary>
        private sealed class RefusingService : JalvoVelService
        {
            public RefusingService() : base(new Uri(CloudFixture.CloudFolder + Path.DirectorySeparatorChar), new Uri("https://identity.example/"), JalvoVelFeature.AppRealm.Prod)
            {
            }

            public override Task<bool> Login(string idToken) => Task.FromResult(false);
        }

        /// <summary>A sign-in that the cloud service answers with false leaves the feature logged out.</summary>
        [Fact]
        public void ASignInThatTheServiceRefusesLeavesTheFeatureLoggedOut()
        {
            using (var cloud = new CloudFixture())
            {
                var tss = new TeklaStructuresService(cloud.Host);
                var feature = new JalvoVelFeature(new RefusingService(), null, new LocalFilesService(), tss, null, new ExportService(tss), new MemorySettings()) { Data = new FeatureData() };

                Assert.False(feature.Login("id.ann").Result);

                Assert.False(feature.Data.UserLoggedIn);
            }
        }

        /// <summary>An access token that has expired is renewed with the id token, and the refused request is sent again.</summary>
        [Fact]
        public void AnExpiredAccessTokenIsRenewedAndTheRequestSentAgain()
        {
            using (var cloud = new CloudFixture())
            {
                CloudFixture.WriteJson(Path.Combine(CloudFixture.CloudFolder, "users.json"), new[]
                {
                    new { Id = CloudFixture.UserId, IdToken = "id.ann", FirstName = "Ann", LastName = "Lee", Unlicensed = false, AccessTokenLifetime = 0.5 }
                });
                cloud.SignIn();
                Thread.Sleep(1000);

                Assert.Equal(new[] { "Bridge" }, cloud.Feature.GetProjectsList(CloudFixture.Region).Result.Select(p => p.Name));
            }
        }
    }
}
