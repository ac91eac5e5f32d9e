using System.Windows;

namespace Brimeto.Identity.AuthProvider.CredentialsDialog
{
    public partial class CredentialsDialogView : Window
    {
        public CredentialsDialogView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The password box cannot be bound, so its text is handed to the credentials here.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ((CredentialsDialogViewModel)this.DataContext).Credentials.Password = this.PasswordBox.Password;
        }
    }
}
