using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brimeto.Identity.AuthProvider.CredentialsDialog;
using Fusion;

namespace Brimeto.Identity.AuthProvider
{
    /// <summary>
    /// The app's user: signs in with the credentials from the credentials dialog, gives the profile of
    /// that sign-in and asks the sign-in service for licences.
    /// </summary>
    [LocalizedResources("Locales/en-US.xaml", Culture = "ENGLISH")]
    public class AtcAuthProvider : IUser, IAuthentication, IProfile, IAuthorization
    {
        private const string CredentialsDialogViewName = "Brimeto.Identity.AuthProvider.CredentialsDialog";

        private readonly SignInService signInService = new SignInService();

        private bool signInSaved;

        public IHost Host { get; set; }

        public IAuthentication Authentication => this;

        public IProfile Profile => this;

        public IAuthorization Authorization => this;

        public AuthenticationToken Token { get; set; }

        /// <summary>
        /// Tells whether the current sign-in was saved (remember me).
        /// </summary>
        public bool IsBrimetoCookieSet()
        {
            return this.signInSaved;
        }

        /// <summary>
        /// Shows the credentials dialog and signs in with the credentials it returns.
        /// </summary>
        public async Task<AuthenticationResponse> RequestToken()
        {
            SessionCredential credentials = this.Host.UI.ShowDialog(CredentialsDialogViewName) as SessionCredential;
            if (credentials == null)
            {
                throw new OperationCanceledException("Sign-in was cancelled.");
            }

            string session = this.signInService.SignIn(credentials);
            this.signInSaved = credentials.Save;
            return new AuthenticationResponse(new AuthenticationToken(session, credentials.UserName, () => this.SignOut(session)));
        }

        public async Task<IDictionary<string, string>> GetProfile(AuthenticationToken token, string principal)
        {
            return this.signInService.GetProfile(token.Value);
        }

        public async Task<AuthorizationResponse> RequestToken(AuthenticationToken token, TimeSpan validity, string licenseName)
        {
            return this.signInService.AuthorizeLicence(token.Value, licenseName)
                ? new AuthorizationResponse(AuthorizationResult.Success, new AuthorizationToken(licenseName, null))
                : new AuthorizationResponse(AuthorizationResult.Denied, null);
        }

        [PublishedView(CredentialsDialogViewName)]
        public ViewModel CreateCredentialsDialog(object parameter)
        {
            return new CredentialsDialogViewModel
            {
                Credentials = new SessionCredential(string.Empty, string.Empty, false),
                CreateAccountLink = this.signInService.CreateAccountPage,
                ForgotPasswordLink = this.signInService.ForgotPasswordPage,
                IsCreateAccountVisible = true,
                IsForgotPasswordVisible = true,
                IsRememberMeVisible = true,
                CloseDialogOnLinkClick = false
            };
        }

        private void SignOut(string session)
        {
            this.signInService.SignOut(session);
            this.signInSaved = false;
        }
    }
}
