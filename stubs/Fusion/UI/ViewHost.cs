// Stand-in for the Fusion framework's view region: shows the published view named by ViewName (for the main window's layout).
using System.Windows;
using System.Windows.Controls;

namespace Fusion.UI
{
    public sealed class ViewHost : ContentControl
    {
        public static readonly DependencyProperty ViewNameProperty =
            DependencyProperty.Register("ViewName", typeof(string), typeof(ViewHost), new PropertyMetadata(null, (d, e) => ((ViewHost)d).Load()));

        public string ViewName
        {
            get { return (string)this.GetValue(ViewNameProperty); }
            set { this.SetValue(ViewNameProperty, value); }
        }

        private void Load()
        {
            Host host = Wpf.Shell.CurrentHost;
            if (host != null && !string.IsNullOrEmpty(this.ViewName) && this.Content == null)
            {
                this.Content = Wpf.Views.Create(host.CreateViewModel(this.ViewName, null));
            }
        }
    }
}
