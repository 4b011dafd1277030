using System.Configuration;

namespace CardReader.Host.Properties
{
    /// <summary>
    /// The user's settings of the tray window.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Whether the minimised window keeps its taskbar button beside the tray icon.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShowInTaskbar
        {
            get { return (bool)this["ShowInTaskbar"]; }
            set { this["ShowInTaskbar"] = value; }
        }
    }
}
