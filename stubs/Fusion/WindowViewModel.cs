// Stand-in for the Fusion framework's WindowViewModel: a view model shown as a window that it can close with a result.
namespace Fusion
{
    public abstract class WindowViewModel : ViewModel
    {
        public DialogWindow Window { get; } = new DialogWindow();
    }
}
