/*
 * Declares a key-value settings store with matching load and save methods for int, bool and string
 * values.
 */
namespace Bellalix.Services.AppSettingsServices
{
    public interface IAppSettings
    {
        int LoadInt(string keyToLoad);

        bool LoadBool(string keyToLoad);

        string LoadString(string keyToLoad);

        void Save(string keyToSave, int value);

        void Save(string keyToSave, string value);

        void Save(string keyToSave, bool value);
    }
}
