namespace WelsaRo.Properties
{
    /// <summary>
    /// The user settings of the connector, kept per user by the configuration system.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ToDoViewReplacesClipPlanes
        {
            get { return ((bool)(this["ToDoViewReplacesClipPlanes"])); }
            set { this["ToDoViewReplacesClipPlanes"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ToDoViewAdjustsView
        {
            get { return ((bool)(this["ToDoViewAdjustsView"])); }
            set { this["ToDoViewAdjustsView"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ToDoViewSelectsObjects
        {
            get { return ((bool)(this["ToDoViewSelectsObjects"])); }
            set { this["ToDoViewSelectsObjects"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAsAttribute(global::System.Configuration.SettingsSerializeAs.Xml)]
        public global::System.Collections.Generic.List<string> StoredTextMarkupOptions
        {
            get { return ((global::System.Collections.Generic.List<string>)(this["StoredTextMarkupOptions"])); }
            set { this["StoredTextMarkupOptions"] = value; }
        }
    }
}
