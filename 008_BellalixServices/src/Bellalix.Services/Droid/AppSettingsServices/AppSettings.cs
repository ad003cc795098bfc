/*
 * Reads and writes typed values in the app's default shared preferences. Missing keys read back as
 * 0, false or an empty string, so a stored default cannot be told apart from an absent key.
 */
using Android.App;
using Android.Content;
using Android.Preferences;
using Bellalix.Services.AppSettingsServices;

namespace Bellalix.Services.Droid.AppSettingsServices
{
    /// <summary>
    /// App settings kept in the default shared preferences.
    /// </summary>
    public class AppSettings : IAppSettings
    {
        public const string key_tutorial = "key_tutorial";

        private readonly ISharedPreferences preferences;

        public AppSettings()
        {
            preferences = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
        }

        public int LoadInt(string keyToLoad)
        {
            return preferences.GetInt(keyToLoad, 0);
        }

        public bool LoadBool(string keyToLoad)
        {
            return preferences.GetBoolean(keyToLoad, false);
        }

        public string LoadString(string keyToLoad)
        {
            return preferences.GetString(keyToLoad, string.Empty);
        }

        public void Save(string keyToSave, int value)
        {
            // Each save opens its own editor. Apply updates the in-memory preferences at once and
            // writes to disk in the background, so a later load already sees the new value.
            var editor = preferences.Edit();
            editor.PutInt(keyToSave, value);
            editor.Apply();
        }

        public void Save(string keyToSave, string value)
        {
            var editor = preferences.Edit();
            editor.PutString(keyToSave, value);
            editor.Apply();
        }

        public void Save(string keyToSave, bool value)
        {
            var editor = preferences.Edit();
            editor.PutBoolean(keyToSave, value);
            editor.Apply();
        }
    }
}
