using System.Collections.Generic;

namespace WelsaRo.Interfaces
{
    /// <summary>
    /// The user settings of the connector; every change is kept with Save.
    /// </summary>
    public interface ISettings
    {
        bool ToDoViewReplacesClipPlanes { get; set; }

        bool ToDoViewAdjustsView { get; set; }

        bool ToDoViewSelectsObjects { get; set; }

        List<string> StoredTextMarkupOptions { get; set; }

        void Save();
    }
}
