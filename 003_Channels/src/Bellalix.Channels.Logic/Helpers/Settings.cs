/*
 * Gives static access to the cross-platform settings store and one string setting kept under a
 * fixed key.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Bellalix.Channels.Logic.Helpers
{
    public static class Settings
    {
        private const string SettingsKey = "settings_key";
        private static readonly string SettingsDefault = string.Empty;

        /// <summary>
        /// Other classes use this store directly with their own keys.
        /// </summary>
        public static ISettings AppSettings => CrossSettings.Current;

        public static string GeneralSettings
        {
            // Returns an empty string when nothing has been saved.
            get { return AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault); }
            set { AppSettings.AddOrUpdateValue(SettingsKey, value); }
        }

    }
}
