using System.Windows;

namespace WelsaRo.UI
{

  public partial class MainWindowView: Window
  {
    /// <summary>
    /// The shell's main window; each region shows the published view named by its ViewHost.
    /// </summary>
    public MainWindowView() => this.InitializeComponent();
  }
}
