// Stand-in for the Fusion framework's message dialog: what is asked; the answer is one of the button keys.
namespace Fusion
{
    public sealed class MessageDialog
    {
        public string Message { get; set; }

        public string Caption { get; set; }

        public string GeometryKey { get; set; }

        public string[] ButtonKeys { get; set; }

        public string DefaultKey { get; set; }

        public string CancelKey { get; set; }
    }
}
