// Stand-in for LibTessDotNet's WindingRule: which regions count as inside.
namespace LibTessDotNet
{
    public enum WindingRule
    {
        EvenOdd
    }
}
