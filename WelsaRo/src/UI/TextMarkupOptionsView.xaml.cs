/*
 * Code-behind for the text markup options window, whose constructor only loads its XAML
 * components.
 */
using System.Windows;
using System.Windows.Controls;

namespace WelsaRo.UI
{

  public partial class TextMarkupOptionsView: Window
  {
    public TextMarkupOptionsView() => this.InitializeComponent();
  }
}
