using System.Windows;
using System.Windows.Controls;

namespace WelsaRo.UI
{

  public partial class AttachFoldersView: Window
  {
    /// <summary>
    /// Open, Delete and OK act on the folder list's selection; Create takes the typed name.
    /// </summary>
    public AttachFoldersView() => this.InitializeComponent();
  }
}
