// Stand-in for the Fusion framework's WPF dialogs: message, view, progress and diagnostic windows drawn on screen.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Fusion.Wpf
{
    internal static class Presenters
    {
        public static void Install(Host host)
        {
            host.UI.MessageDialogResponder = dialog => ShowMessage(host, dialog);
            host.UI.DialogPresenter = Views.ShowDialog;
            host.UI.ProgressPresenter = ShowProgress;
            host.UI.DiagnosticWindowPresenter = log => ShowText("Diagnostics", string.Join("\n", log.Entries));
        }

        private static string ShowMessage(Host host, MessageDialog dialog)
        {
            string answer = dialog.CancelKey ?? dialog.ButtonKeys[dialog.ButtonKeys.Length - 1];
            Window window = NewWindow(dialog.Caption ?? string.Empty);
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            foreach (string key in dialog.ButtonKeys)
            {
                Button button = new Button { Content = host.GetLocalizedText(key), MinWidth = 75, Margin = new Thickness(4), IsDefault = key == dialog.DefaultKey };
                button.Click += (sender, e) =>
                {
                    answer = key;
                    window.Close();
                };
                buttons.Children.Add(button);
            }

            StackPanel content = new StackPanel { Margin = new Thickness(8) };
            content.Children.Add(new TextBlock { Text = dialog.Message, TextWrapping = TextWrapping.Wrap, MaxWidth = 500, Margin = new Thickness(4) });
            content.Children.Add(buttons);
            window.Content = content;
            window.ShowDialog();
            return answer;
        }

        private static void ShowProgress(Progress progress, Task task)
        {
            Window window = NewWindow(string.Empty);
            TextBlock text = new TextBlock { MinWidth = 300, Margin = new Thickness(12) };
            window.Content = text;
            progress.Changed += (sender, e) => window.Dispatcher.InvokeAsync(() => text.Text = progress.Text);
            window.Closing += (sender, e) => e.Cancel = !task.IsCompleted;
            task.ContinueWith(t => window.Dispatcher.InvokeAsync(window.Close));
            if (!task.IsCompleted)
            {
                window.ShowDialog();
            }
        }

        private static void ShowText(string title, string text)
        {
            Window window = NewWindow(title);
            window.SizeToContent = SizeToContent.Manual;
            window.Width = 700;
            window.Height = 400;
            window.Content = new TextBox { Text = text, IsReadOnly = true, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            window.Show();
        }

        private static Window NewWindow(string title)
        {
            Window window = new Window { Title = title, SizeToContent = SizeToContent.WidthAndHeight, ResizeMode = ResizeMode.NoResize };
            Window owner = Application.Current?.MainWindow;
            if (owner != null && owner.IsVisible)
            {
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            return window;
        }
    }
}
