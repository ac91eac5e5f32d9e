/*
 * Code-behind for the settings control, whose constructor only loads its XAML components.
 */
using System.Windows;
using System.Windows.Controls;

namespace WelsaRo.UI
{

  public partial class SettingsView: UserControl
  {
    public SettingsView() => this.InitializeComponent();
  }
}
