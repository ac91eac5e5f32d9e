/*
 * Code-behind for the export settings window; it only loads the window's markup.
 */
using System.Windows;
using System.Windows.Controls;
namespace WelsaRo.UI
{
  internal partial class ExportSettingsDialogView : Window
  {
    public ExportSettingsDialogView()
    {
      InitializeComponent();

    }
  }
}
