/*
 * Opens the help page in the default browser by running a shell start command whenever the user
 * requests help.
 */
using Fusion;
using System.Windows;

namespace WelsaRo.UI
{
    /// <summary>
    /// Main windows view model.
    /// </summary>
    public class MainWindowViewModel : WindowViewModel
    {
        [CommandHandler]
        public void RequestHelp(object parameter)
        {
            System.Diagnostics.Process.Start("cmd", "/C start https://support.example/en/connector-help");
        }
    }
}
