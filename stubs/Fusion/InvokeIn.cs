// Stand-in for the Fusion framework's InvokeIn: where a published method runs. UI and UIThread are one value.
namespace Fusion
{
    public enum InvokeIn
    {
        UIThread,
        UI = UIThread
    }
}
