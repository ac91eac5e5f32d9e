using System.Windows;
using System.Windows.Controls;

namespace WelsaRo.UI
{

  public partial class ToDoPanelView: UserControl
  {
    /// <summary>
    /// The to-do panel shows the to-do info rows that the view services send.
    /// </summary>
    public ToDoPanelView() => this.InitializeComponent();
  }
}
