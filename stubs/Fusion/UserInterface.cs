// Stand-in for the Fusion framework's host UI. The app sets the presenters that draw on screen; tests set their own.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Fusion
{
    public sealed class UserInterface : IUserInterface
    {
        private readonly Host host;

        internal UserInterface(Host host)
        {
            this.host = host;
        }

        /// <summary>Answers a message dialog with one of its button keys. Without one the cancel key (else the last button) is the answer.</summary>
        public Func<MessageDialog, string> MessageDialogResponder { get; set; }

        /// <summary>Shows the view of a dialog's view model until its Window is closed. Without one the dialog is not shown.</summary>
        public Action<ViewModel> DialogPresenter { get; set; }

        /// <summary>Shows the progress of a running task until it ends.</summary>
        public Action<Progress, Task> ProgressPresenter { get; set; }

        public Action<DiagnosticsLog> DiagnosticWindowPresenter { get; set; }

        public string GetLocalizedText(string key)
        {
            return this.host.GetLocalizedText(key);
        }

        public string ShowMessageDialog(string message, string caption = null, string geometryKey = null, string[] buttonKeys = null, string defaultKey = null, string cancelKey = null)
        {
            MessageDialog dialog = new MessageDialog
            {
                Message = message,
                Caption = caption,
                GeometryKey = geometryKey,
                ButtonKeys = buttonKeys ?? new[] { "OK" },
                DefaultKey = defaultKey,
                CancelKey = cancelKey
            };
            Func<MessageDialog, string> responder = this.MessageDialogResponder;
            return responder != null ? responder(dialog) : dialog.CancelKey ?? dialog.ButtonKeys.Last();
        }

        /// <summary>Shows a published view as a dialog and returns what its view model's Window was closed with.</summary>
        public object ShowDialog(string viewName, object parameter = null)
        {
            ViewModel viewModel = this.host.CreateViewModel(viewName, parameter);
            if (viewModel == null)
            {
                return null;
            }

            try
            {
                DialogWindow window = (viewModel as WindowViewModel)?.Window;
                if (window == null || !window.IsClosed)
                {
                    this.DialogPresenter?.Invoke(viewModel);
                }

                return window?.Result;
            }
            finally
            {
                this.host.Unregister(viewModel);
            }
        }

        /// <summary>Runs the action off the UI thread, shows its progress, waits for it and rethrows its failure.</summary>
        public void ShowProgressDialog(Action<Progress> action)
        {
            Progress progress = new Progress();
            Task task = Task.Run(() => action(progress));
            this.ProgressPresenter?.Invoke(progress, task);
            task.GetAwaiter().GetResult();
        }

        public void ShowDiagnosticWindow()
        {
            this.DiagnosticWindowPresenter?.Invoke(this.host.Diagnostics);
        }
    }
}
