using System;
using System.IO;
using Bellalix.Models.Download;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xunit;

namespace SelvaVik.Tests.Models
{
    public class SettingsStoreTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "selvavik-settings-" + Guid.NewGuid().ToString("N"));

        private ISettings Open()
        {
            var previous = Environment.GetEnvironmentVariable("SELVAVIK_DATA_DIR");
            Environment.SetEnvironmentVariable("SELVAVIK_DATA_DIR", folder);
            try
            {
                return new SettingsImplementation();
            }
            finally
            {
                Environment.SetEnvironmentVariable("SELVAVIK_DATA_DIR", previous);
            }
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ValuesSurviveANewInstance()
        {
            var settings = Open();
            settings.AddOrUpdateValue("session_key", "{\"Id\":7}");
            settings.AddOrUpdateValue("tutorial", false);
            settings.AddOrUpdateValue("download_when", DownloadWhen.WifiOnly);
            settings.AddOrUpdateValue("token_key", "old");
            settings.AddOrUpdateValue("token_key", string.Empty);

            var reopened = Open();

            Assert.Equal("{\"Id\":7}", reopened.GetValueOrDefault("session_key", "none"));
            Assert.False(reopened.GetValueOrDefault("tutorial", true));
            Assert.Equal(DownloadWhen.WifiOnly, reopened.GetValueOrDefault("download_when", DownloadWhen.Never));
            Assert.Equal(string.Empty, reopened.GetValueOrDefault("token_key", "none"));
            Assert.True(reopened.GetValueOrDefault("missing", true));
        }

        [Fact]
        public void RemoveAndClearForgetKeysAcrossInstances()
        {
            var settings = Open();
            settings.AddOrUpdateValue("channel_1", "a");
            settings.AddOrUpdateValue("channel_2", "b");
            settings.Remove("channel_1");

            Assert.Equal("gone", Open().GetValueOrDefault("channel_1", "gone"));
            Assert.Equal("b", Open().GetValueOrDefault("channel_2", "gone"));

            settings.Clear();

            Assert.Equal("gone", Open().GetValueOrDefault("channel_2", "gone"));
        }
    }
}
