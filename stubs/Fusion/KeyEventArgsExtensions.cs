// Stand-in for the Fusion framework's key helper: tells whether a key event is the given key.
using System.Windows.Input;

namespace Fusion
{
    public static class KeyEventArgsExtensions
    {
        public static bool Match(this KeyEventArgs e, Key key)
        {
            return (e.Key == Key.System ? e.SystemKey : e.Key) == key;
        }
    }
}
