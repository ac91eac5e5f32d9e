using System.Windows;
using System.Windows.Controls;

namespace WelsaRo.UI
{

  public partial class WelsaRoView: UserControl
  {
    /// <summary>
    /// Rows bind to folder, model and version view models; their buttons reach the panel's commands
    /// through this view's data context.
    /// </summary>
    public WelsaRoView() => this.InitializeComponent();
  }
}
