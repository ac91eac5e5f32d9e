/*
 * Code-behind for the to-do info control, whose constructor only loads its XAML components.
 */
using System.Windows;
using System.Windows.Controls;

namespace WelsaRo.UI
{

  public partial class ToDoInfoView: UserControl
  {
    public ToDoInfoView() => this.InitializeComponent();
  }
}
