using System.Windows;
using System.Windows.Controls;

namespace WelsaRo.UI
{

  public partial class ConnectivityIndicatorView: UserControl
  {
    /// <summary>
    /// Shows the online state and the signed-in user; the user's button opens the sign-out form.
    /// </summary>
    public ConnectivityIndicatorView() => this.InitializeComponent();
  }
}
