// Stand-in for the Fusion framework's panels feature: keeps each panel's visibility, enabled state and tab visibility in the app settings.
namespace Fusion
{
    internal sealed class PanelsFeature : App.Feature
    {
        private delegate void Panels_VisibilityChanged(string viewName, bool isVisible);

        [PublishedMethod]
        public void Panels_Hide(string viewName)
        {
            App.Settings["Panels.Visibility:" + viewName] = "False";
            this.Host.Invoke((Panels_VisibilityChanged m) => m(viewName, false));
        }

        [PublishedMethod]
        public void Panels_SetIsEnabled(string viewName, bool enabled)
        {
            App.Settings["Panels.IsEnabled:" + viewName] = enabled.ToString();
        }

        [PublishedMethod]
        public void Panels_SetIsTabVisible(string viewName, bool tabVisible)
        {
            App.Settings["Panels.IsTabVisible:" + viewName] = tabVisible.ToString();
        }
    }
}
