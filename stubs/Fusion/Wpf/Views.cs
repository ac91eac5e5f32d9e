// Stand-in for the Fusion framework's view lookup: the view of XxxViewModel is the XAML type XxxView beside it.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Fusion.Wpf
{
    internal static class Views
    {
        public static FrameworkElement Create(ViewModel viewModel)
        {
            if (viewModel == null)
            {
                return new ContentControl();
            }

            Type modelType = viewModel.GetType();
            string viewName = modelType.FullName.EndsWith("ViewModel", StringComparison.Ordinal)
                ? modelType.FullName.Substring(0, modelType.FullName.Length - "Model".Length)
                : modelType.FullName + "View";
            Type viewType = modelType.Assembly.GetType(viewName, false, true);
            FrameworkElement view = viewType != null
                ? (FrameworkElement)Activator.CreateInstance(viewType, true)
                : new ContentControl { Content = viewModel };
            view.DataContext = viewModel;
            return view;
        }

        public static Window AsWindow(FrameworkElement view)
        {
            return view as Window ?? new Window
            {
                Content = view,
                DataContext = view.DataContext,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
        }

        /// <summary>Shows a dialog's view until it or its view model's Window is closed.</summary>
        public static void ShowDialog(ViewModel viewModel)
        {
            Window window = AsWindow(Create(viewModel));
            Window owner = Application.Current?.MainWindow;
            if (owner != null && owner != window && owner.IsVisible)
            {
                window.Owner = owner;
            }

            DialogWindow dialog = (viewModel as WindowViewModel)?.Window;
            if (dialog != null)
            {
                dialog.Closed += (sender, e) => window.Dispatcher.Invoke(() =>
                {
                    if (window.IsVisible)
                    {
                        window.Close();
                    }
                });
                window.Closed += (sender, e) => dialog.Close();
            }

            window.ShowDialog();
        }
    }
}
