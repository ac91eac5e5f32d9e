using System.Windows;
using System.Windows.Controls;

namespace WelsaRo.UI
{

  public partial class AttachProjectView: Window
  {
    /// <summary>
    /// OK hands the project list's selected items to DoneSelectingProject, which closes the dialog
    /// with them.
    /// </summary>
    public AttachProjectView() => this.InitializeComponent();
  }
}
