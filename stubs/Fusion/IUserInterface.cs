// Stand-in for the Fusion framework's host UI services: localized text, message, view, progress and diagnostic dialogs.
using System;

namespace Fusion
{
    public interface IUserInterface
    {
        string GetLocalizedText(string key);

        string ShowMessageDialog(string message, string caption = null, string geometryKey = null, string[] buttonKeys = null, string defaultKey = null, string cancelKey = null);

        object ShowDialog(string viewName, object parameter = null);

        void ShowProgressDialog(Action<Progress> action);

        void ShowDiagnosticWindow();
    }
}
