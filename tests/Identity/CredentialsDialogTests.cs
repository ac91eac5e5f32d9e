using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Brimeto.Identity;
using Brimeto.Identity.AuthProvider;
using Brimeto.Identity.AuthProvider.CredentialsDialog;
using Fusion;
using Xunit;

namespace Tests.Identity
{
    public class CredentialsDialogTests
    {
        /// <summary>
        /// The provider shows its dialog through this host's UI, so every test's presenter is set
        /// here.
        /// </summary>
        private readonly Host host = new Host();
        private readonly AtcAuthProvider provider = new AtcAuthProvider();
        private CredentialsDialogViewModel shown;

        public CredentialsDialogTests()
        {
            this.host.User = this.provider;
        }

        /// <summary>When the provider's dialog shows, enters the credentials and presses the button bound to the command.</summary>
        private void Answer(Action<SessionCredential> enter, string command)
        {
            // The presenter runs inside ShowDialog, so by the time ShowDialog returns, `shown`
            // holds the view model and the command has already run.
            this.host.UI.DialogPresenter = viewModel =>
            {
                this.shown = (CredentialsDialogViewModel)viewModel;
                enter(this.shown.Credentials);
                ((ICommand)TypeDescriptor.GetProperties(this.shown)[command].GetValue(this.shown)).Execute(null);
            };
        }

        private object ShowDialog()
        {
            return this.host.UI.ShowDialog("Brimeto.Identity.AuthProvider.CredentialsDialog");
        }

        [Fact]
        public void SubmitWithBothFieldsClosesWithTheCredentials()
        {
            this.Answer(c => { c.UserName = "ann"; c.Password = "secret"; c.Save = true; }, "GetCredentialsForLogIn");

            var result = (SessionCredential)this.ShowDialog();

            Assert.Equal(new object[] { "ann", "secret", true }, new object[] { result.UserName, result.Password, result.Save });
        }

        [Theory]
        [InlineData("", "secret")]
        [InlineData("ann", null)]
        public void EmptyFieldShowsTheMessageAndKeepsTheWindowOpen(string userName, string password)
        {
            var changed = new List<string>();
            // The handler can only be attached inside the presenter, because the view model exists
            // only once the dialog is shown, and it must be attached before the command runs.
            this.Answer(c => { c.UserName = userName; c.Password = password; this.shown.PropertyChanged += (s, e) => changed.Add(e.PropertyName); }, "GetCredentialsForLogIn");

            Assert.Null(this.ShowDialog());
            Assert.Equal("Enter your user name and password to sign in.", this.shown.Message);
            Assert.Contains("Message", changed);
            Assert.False(this.shown.Window.IsClosed);
        }

        [Fact]
        public void CancelClearsThePasswordAndClosesWithoutCredentials()
        {
            this.Answer(c => { c.UserName = "ann"; c.Password = "secret"; }, "Cancel");

            Assert.Null(this.ShowDialog());
            Assert.Null(this.shown.Credentials.Password);
            Assert.True(this.shown.Window.IsClosed);
        }

        [Fact]
        public async Task ProviderSignsInWithTheDialogCredentials()
        {
            this.Answer(c => { c.UserName = "Ann"; c.Password = "secret"; c.Save = true; }, "GetCredentialsForLogIn");

            // RequestToken opens the dialog, which the presenter set by Answer fills in and
            // submits.
            AuthenticationToken token = (await this.provider.Authentication.RequestToken()).Token;
            IDictionary<string, string> profile = await this.provider.Profile.GetProfile(token, token.Principal);

            Assert.Equal("Ann", profile["DisplayName"]);
            Assert.False(string.IsNullOrEmpty(profile["IdToken"]));
            Assert.True(this.provider.IsBrimetoCookieSet());
            // The cookie lives only as long as the token: disposing the token clears it.
            token.Dispose();
            Assert.False(this.provider.IsBrimetoCookieSet());
        }
    }
}
