/*
 * Code-behind for the markups control, whose constructor only loads its XAML components.
 */
using System.Windows;
using System.Windows.Controls;

namespace WelsaRo.UI
{

  public partial class MarkupsView: UserControl
  {
    public MarkupsView() => this.InitializeComponent();
  }
}
