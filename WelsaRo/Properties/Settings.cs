using WelsaRo.Interfaces;

namespace WelsaRo.Properties
{
    internal sealed partial class Settings : ISettings
    {
    }
}
