// Stand-in for Xam.Plugins.Settings 2.5: a key/value store kept as JSON in settings.json, in the folder named by
// SELVAVIK_DATA_DIR or else in SelvaVik under the user's local application data.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue = default(T));

        bool AddOrUpdateValue<T>(string key, T value);

        void Remove(string key);

        void Clear();
    }
}

namespace Plugin.Settings
{
    public class SettingsImplementation : ISettings
    {
        private readonly string path;

        private readonly Dictionary<string, string> values;

        public SettingsImplementation()
        {
            path = StorePath();
            // The file is read only once, when the store is built, and each write rewrites the
            // whole file. Later changes to the file made by another instance are not seen, unlike
            // the platform preferences that the plugin reads.
            values = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
        {
            lock (values)
            {
                return values.TryGetValue(key, out var json) ? JsonConvert.DeserializeObject<T>(json) : defaultValue;
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (values)
            {
                values[key] = JsonConvert.SerializeObject(value);
                Save();
            }

            return true;
        }

        public void Remove(string key)
        {
            lock (values)
            {
                values.Remove(key);
                Save();
            }
        }

        public void Clear()
        {
            lock (values)
            {
                values.Clear();
                Save();
            }
        }

        internal string FilePath
        {
            get { return path; }
        }

        internal static string StorePath()
        {
            var folder = Environment.GetEnvironmentVariable("SELVAVIK_DATA_DIR");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SelvaVik");
            }

            return Path.Combine(folder, "settings.json");
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(values));
        }
    }

    public static class CrossSettings
    {
        private static readonly object gate = new object();

        private static SettingsImplementation current;

        /// <summary>The store in the data folder set now (a test that installs the app afresh names a new folder).</summary>
        public static ISettings Current
        {
            get
            {
                lock (gate)
                {
                    if (current == null || current.FilePath != SettingsImplementation.StorePath())
                    {
                        current = new SettingsImplementation();
                    }
                    return current;
                }
            }
        }
    }
}
