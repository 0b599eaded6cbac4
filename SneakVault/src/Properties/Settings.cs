using System.Configuration;

namespace SneakVault.Properties
{
    /// <summary>
    /// The user's settings, kept per user by the settings provider; defaults come from the
    /// attributes below.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string IncomingFolder
        {
            get { return (string)this["IncomingFolder"]; }
            set { this["IncomingFolder"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UseInternalBrowser
        {
            get { return (bool)this["UseInternalBrowser"]; }
            set { this["UseInternalBrowser"] = value; }
        }
    }
}
