/*
 * Drives a download queue that handles one track at a time. The offline manager supplies the next
 * track id, the server returns a URL and session key, and the download service fetches the file.
 * Each completion from the download service marks the track done or failed and calls Start again,
 * so downloads run one after another until the offline manager returns no id. Network reachability
 * and download-setting changes decide whether the queue resumes or pauses, and the isRunning flag
 * gates every Start.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bellalix.Models.Download;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.AudioAsset.Podcast;
using Bellalix.Models.Server.Channels;
using Bellalix.Services.Download;
using Bellalix.Services.SecurityServices;
using Bellalix.ServerConnection.Managers;
using XLabs.Platform.Services;
using Bellalix.Channels.Logic.Music.Offline;
using Bellalix.Channels.Logic.Music.Keys;
using Bellalix.Models.Music.New;
using Track = Bellalix.Models.Server.AudioAsset.Music.Track;

namespace Mivalor.Logic.DownloadManager
{
    public class DownloadLogicManager : IDownloadManagerLogic
    {
        private INetwork networkService;
        private IList<Track> listTracksToDownload;
        private IDownloadService downloadService;
        /// <summary>
        /// Only Stop sets this to true, and only the offline manager's start event clears it; while
        /// it is true, Start does nothing.
        /// </summary>
        bool isRunning;
        bool isPause;
        bool isEnable = true;
        IKeyService keyService;
        IConnectionChannelsManager connectionChannelsManager;
        IOfflineManager offlineManager;
        IKeysManager keysManager;

        public DownloadLogicManager(
            INetwork networkService,
            IDownloadService downloadService,
            IKeyService keyService,
            IConnectionChannelsManager connectionChannelsManager,
            IOfflineManager offlineManager,
            IKeysManager keysManager)
        {
            this.networkService = networkService;
            this.downloadService = downloadService;
            this.keyService = keyService;
            this.connectionChannelsManager = connectionChannelsManager;
            this.offlineManager = offlineManager;
            this.keysManager = keysManager;
            // Wires the inputs that drive the queue. Network and setting changes go through
            // CheckNetworkAndSettings, a finished file goes to OnFinishDownloadProcess, and the
            // offline manager's start request clears the gate and starts.
            this.networkService.ReachabilityChanged += ReachabilityChanged;
            Settings.OnDownloadSettingsChanged += OnDownloadSettingsChanged;
            this.downloadService.OnFinishDownloadProcess += OnFinishDownloadProcess;
            this.offlineManager.OnStartDownload += StartDownload;
        }

        public void Pause()
        {
            isPause = true;
            downloadService.Pause();
        }

        /// <summary>
        /// Unlike Pause, this sets isRunning, so later Start calls from network, setting or
        /// completion events return at once until the offline manager's start event clears it.
        /// </summary>
        public void Stop()
        {
            isPause = true;
            isEnable = false;
            isRunning = true;
            downloadService.Pause();
        }

        public void SetCacheFolder(string path)
        {
            downloadService.SetExternalCacheFolder(path);
        }

        public void SetDestinationFolder(string path)
        {
            downloadService.SetDestinationFolder(path);
        }

        private event EventHandler<string> onTrackDownloaded;
        event EventHandler<string> IDownloadManagerLogic.OnTrackDownloaded
        {
            add
            {
                this.onTrackDownloaded += value;
            }

            remove
            {
                this.onTrackDownloaded -= value;
            }
        }

        public void ClearCache()
        {
            offlineManager.ClearCache();
        }

        private async void StartDownload(object sender, EventArgs e)
        {
            isRunning = false;
            Start();
        }

        /// <summary>
        /// Takes the next track id and requests its offline URL at the preferred bitrate, then once
        /// more at the other bitrate if no transaction id comes back. On success the track is
        /// recorded as downloading, with its session key and transaction id, and handed to the
        /// download service; OnFinishDownloadProcess triggers the next Start. On failure the track
        /// is marked as an error and Start runs again; a null or empty id ends the chain.
        /// </summary>
        private async void Start()
        {
            if (!isRunning)
            {
                var trackID = offlineManager.GetTrackToDownload();
                if (!string.IsNullOrEmpty(trackID))
                {
                    var position = await GetOfflineUrl(trackID);
                    // A null answer and an answer without a transaction id both count as a miss
                    // for this bitrate.
                    if ((position != null && position.offlineTransactionId == null) || position == null)
                    {
                        position = await GetOfflineUrl(trackID, true);
                    }

                    if (position != null && position.offlineTransactionId != null)
                    {
                        var trackOffline = new TrackOffline();
                        trackOffline.Id = trackID;
                        trackOffline.DownloadKey = position.SessionKey;
                        trackOffline.OfflineTransactionId = position.offlineTransactionId;
                        offlineManager.DownloadingTrack(trackOffline);
                        downloadService.AddFile(trackOffline.Id, position.Url);
                    }
                    else
                    {
                        offlineManager.TrackErrorDownloaded(trackID);
                        Start();
                    }
                }
            }
        }

        /// <summary>
        /// Picks the bitrate from the download quality setting and swaps it when forceOtherBitRate
        /// is set. With Normal quality the first request asks for "96" and the retry for "256";
        /// with any other quality it is "256" then "96".
        /// </summary>
        private async Task<OfflineTrack> GetOfflineUrl(string trackID, bool forceOtherBitRate = false)
        {
            string quality = "256";
            if (!forceOtherBitRate)
            {
                if (Settings.DownloadQuality == DownloadQuality.Normal)
                {
                    quality = "96";
                }
                else
                {
                    quality = "256";
                }
            }
            else
            {
                if (Settings.DownloadQuality == DownloadQuality.Normal)
                {
                    quality = "256";
                }
                else
                {
                    quality = "96";
                }
            }

            // The request carries the track id, the keys manager's public key and the chosen
            // quality.
            return await connectionChannelsManager.GetOfflineUrl(trackID, new { trackID, keysManager.PublicKey, quality });
        }

        private void ReachabilityChanged(NetworkStatus networkStatus)
        {            
            CheckNetworkAndSettings(networkStatus);
        }

        private void OnDownloadSettingsChanged(object o, EventArgs e)
        {
            CheckNetworkAndSettings(networkService.InternetConnectionStatus());
        }

        /// <summary>
        /// NotReachable pauses the download service directly. On Wi-Fi, WhileListeningWithWiFi and
        /// Always start the queue, and any other setting pauses it. On any other reachable status,
        /// WhileListeningWithWiFi and WifiOnly pause, and every other setting starts.
        /// </summary>
        private void CheckNetworkAndSettings(NetworkStatus networkStatus)
        {
            if (networkStatus == NetworkStatus.NotReachable)
            {
                // Calls the service directly rather than Pause(), so isPause is left unchanged.
                downloadService.Pause();
                return;
            }
            else if (networkStatus == NetworkStatus.ReachableViaWiFiNetwork)
            {
                if (DownloadWhen.WhileListeningWithWiFi == Settings.DownloadWhen)
                {
                    Start();
                }
                else if (DownloadWhen.Always == Settings.DownloadWhen)
                {
                    Start();
                }
                else
                {
                    Pause();
                    return;
                }
            }
            else 
            {
                if (DownloadWhen.WhileListeningWithWiFi == Settings.DownloadWhen || DownloadWhen.WifiOnly == Settings.DownloadWhen)
                {
                    Pause();
                }
                else if (DownloadWhen.Always == Settings.DownloadWhen)
                {
                    Start();
                }
                else
                {
                    Start();
                }
            }
        }

        /// <summary>
        /// Every finished file, successful or not, is reported to the offline manager before Start
        /// is called, and that call moves the queue to the next track. OnTrackDownloaded
        /// subscribers hear only about successes, receiving the track id.
        /// </summary>
        private void OnFinishDownloadProcess(object sender, DownloadCompleteItem downloadCompleteItem)
        {
            if (downloadCompleteItem.Success)
            {
                offlineManager.TrackDownloaded(downloadCompleteItem.Id);
                onTrackDownloaded?.Invoke(this, downloadCompleteItem.Id);
            }
            else
            {
                offlineManager.TrackErrorDownloaded(downloadCompleteItem.Id);
            }
            Start();
        }
    }
}
