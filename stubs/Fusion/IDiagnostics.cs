// Stand-in for the Fusion framework's diagnostics log.
namespace Fusion
{
    public interface IDiagnostics
    {
        void Error(string message);

        void Information(string message);
    }
}
