/*
 * Backs the offline settings screen by wrapping the inflated layout in a SettingsOfflineView. The
 * view's audio-quality and download-timing choices are written straight into the static
 * Mivalor.Logic.Settings. The view's radio groups and storage text are seeded from those same
 * settings and from the current cache size. Clearing shows a plain alert when the cache is empty,
 * and otherwise asks for confirmation before deleting the stored tracks.
 */
using Android.Support.V4.App;
using Android.Views;
using Android.OS;

using Bellalix.Utils.Tools;
using Mivalor.Droid.Views.Settings.Offline;
using Mivalor.ViewControllers.Settings;
using Bellalix.Utils.AppMessage;
using XLabs.Ioc;
using Mivalor.Droid.Operations;

namespace Mivalor.Droid.ViewControllers.Settings.Offline
{
    public class SettingsOfflineViewController : Fragment, ISettingsOffline
    {
        private View view;
        private ILocalize localize;
        private SettingsOfflineView settingsOfflineView;
        private readonly IUserDialogs userDialog;

        public SettingsOfflineViewController(ILocalize localize, IUserDialogs userDialog)
        {
            this.localize = localize;
            this.userDialog = userDialog;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.SettingsOffline, container, false);

            // The three view events are subscribed before InitComponents sets the view's initial
            // state.
            settingsOfflineView = new SettingsOfflineView(view, localize);
            settingsOfflineView.OnClear += OnClear;
            settingsOfflineView.OnAudioQualityChange += OnAudioQualityChange;
            settingsOfflineView.OnDownloadTypeChange += OnDownloadTypeChange;

            InitComponents();

            return view;
        }

        private void OnAudioQualityChange(object sender, Bellalix.Models.Download.DownloadQuality downloadQuality)
        {
            Mivalor.Logic.Settings.DownloadQuality = downloadQuality;
        }

        private void OnDownloadTypeChange(object sender, Bellalix.Models.Download.DownloadWhen downloadWhen)
        {
            Mivalor.Logic.Settings.DownloadWhen = downloadWhen;
        }

        private void InitComponents()
        {
            // Reads back the same static settings that the change handlers above write to.
            settingsOfflineView.SetDownloadRadioGroup(Mivalor.Logic.Settings.DownloadWhen);
            settingsOfflineView.SetAudioRadioGroup(Mivalor.Logic.Settings.DownloadQuality);
            settingsOfflineView.SetStorageText(LocalFiles.GetCacheSize());
        }

        private void OnClear(object sender, System.EventArgs e)
        {
            var cacheSize = LocalFiles.GetCacheSize();

            // An empty cache gets an informational alert instead of the confirmation, and nothing
            // is deleted.
            if (cacheSize == 0)
            {
                userDialog.Alert(Resolver.Resolve<ILocalize>().GetString("CacheEmpty"), string.Empty, string.Empty, string.Empty, null, null, null);
                return;
            }

            // clearOfflineTracks is passed as the confirmation callback, so deletion happens only
            // through this dialog; no handler is passed for the other button.
            userDialog.AlertWithCancel(Resolver.Resolve<ILocalize>().GetString("OfflineStorageClearQuestion"),
                string.Empty,
                string.Empty,
                string.Empty, clearOfflineTracks, null);
        }

        private void clearOfflineTracks()
        {
            LocalFiles.DeleteTracks();
            // The label is set to zero directly rather than by measuring the cache again after
            // deletion.
            var cacheSize = 0L;
            settingsOfflineView.SetStorageText(cacheSize);
        }
    }
}
