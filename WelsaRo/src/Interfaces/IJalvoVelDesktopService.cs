using System.Collections.Generic;
using WelsaRo.Models;

namespace WelsaRo.Interfaces
{
    /// <summary>
    /// The desktop viewer: camera and selection exchange with the model.
    /// </summary>
    public interface IJalvoVelDesktopService
    {
        bool IsTcdInstalled();

        bool AdjustTcdView(View view, out JalvoVelDesktopStatus tcdStatus);

        View GetTcdViewAsConnectorView(bool selected, out JalvoVelDesktopStatus tcdStatus);

        bool SelectObjects(List<string> modelObjectIdentifiers, out JalvoVelDesktopStatus tcdStatus);

        bool GetSelectedObjects(out List<string> modelObjectIdentifiers, out JalvoVelDesktopStatus tcdStatus);
    }
}
