/*
 * Code-behind for the TCD interaction control, whose constructor only loads its XAML components.
 */
using System.Windows;
using System.Windows.Controls;

namespace WelsaRo.UI
{

  public partial class TcdInteractionView: UserControl
  {
    public TcdInteractionView() => this.InitializeComponent();
  }
}
