using System.Diagnostics;

using Fusion;

namespace Brimeto.Identity.AuthProvider.CredentialsDialog
{
    /// <summary>
    /// Dialog view model: submits the entered credentials only when both user name and password are
    /// non-empty, otherwise shows a localized message; cancel clears the password.
    /// </summary>
    public class CredentialsDialogViewModel : WindowViewModel
    {
        public SessionCredential Credentials
        {
            get;
            set;
        }

        public string CreateAccountLink
        {
            get;
            set;
        }

        public string ForgotPasswordLink
        {
            get;
            set;
        }

        public bool IsCreateAccountVisible
        {
            get;
            set;
        }

        public bool IsForgotPasswordVisible
        {
            get;
            set;
        }

        public bool IsRememberMeVisible
        {
            get;
            set;
        }

        private string message;

        public string Message
        {
            get { return message; }
            set { SetValue(ref message, value, "Message"); }
        }

        public bool CloseDialogOnLinkClick
        {
            get;
            set;
        }

        public bool IsError
        {
            get;
            set;
        }

        [CommandHandler]
        public void GetCredentialsForLogIn(object parameter)
        {
            if (!string.IsNullOrEmpty(Credentials.UserName)
                && !string.IsNullOrEmpty(Credentials.Password))
            {
                // A new SessionCredential is built from the fields, so the window result is a
                // separate instance carrying the Save flag with the name and password.
                var sessionCredential = new SessionCredential(
                    Credentials.UserName,
                    Credentials.Password,
                    Credentials.Save);
                Window.Close(sessionCredential);
            }
            else
            {
                // Reached when either field is null or empty; the window stays open so the user
                // can retry.
                Message = Host.UI.GetLocalizedText("Brimeto.Identity.AuthProvider.LogIn.NotLoggedIn");
            }
        }

        [CommandHandler]
        public void Cancel(object parameter)
        {
            if (Window != null)
            {
                // The password is cleared before closing, and only when a window exists, so a
                // cancelled dialog leaves no password in Credentials.
                Credentials.Password = null;
                Window.Close(null);
            }
        }

        [CommandHandler]
        public void CreateAccount(object parameter)
        {
            OpenLink(CreateAccountLink);
        }

        [CommandHandler]
        public void ForgotPassword(object parameter)
        {
            OpenLink(ForgotPasswordLink);
        }

        private void OpenLink(string link)
        {
            // The link opens before any close, so the dialog closes only after the page was
            // started.
            Process.Start(link)?.Dispose();
            if (CloseDialogOnLinkClick)
            {
                Window.Close(null);
            }
        }
    }
}
