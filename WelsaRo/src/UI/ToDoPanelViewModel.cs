using Fusion;
using WelsaRo.Interfaces;

namespace WelsaRo.UI
{
    /// <summary>
    /// The to-do panel; the to-do feature fills it, and it holds the services the panel works with.
    /// </summary>
    internal class ToDoPanelViewModel : ViewModel
    {
        public ITeklaStructuresService TeklaStructuresService { get; set; }

        public IJalvoVelService JalvoVelService { get; set; }

        public ISettings Settings { get; set; }
    }
}
