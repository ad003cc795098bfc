/*
 * Tracks which tracks and playlists are kept for offline play and drives a queue of track ids to
 * download. All state except error and in-progress tracking is saved as JSON strings in app
 * settings. Requests push ids onto the front of the queue and raise the start-download event. A
 * downloader then pulls ids with GetTrackToDownload, announces the track it fetches with
 * DownloadingTrack, and reports TrackDownloaded or TrackErrorDownloaded. Removing a track does not
 * drop its stored entry; it marks the track in a separate map, which hides it from IsTrackOffline
 * until it is downloaded or requested again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellalix.Channels.Logic.Helpers;
using Bellalix.Services.MediaServices;
using Bellalix.Models.Music.New;
using Bellalix.Models.Views;
using Newtonsoft.Json;

namespace Bellalix.Channels.Logic.Music.Offline
{
    public class OfflineManager : IOfflineManager
    {
        private readonly IMediaStorage mediaStorage;

        private event EventHandler onStartDownload;

        /// <summary>
        /// Explicit implementation, so handlers can only subscribe through an IOfflineManager
        /// reference.
        /// </summary>
        event EventHandler IOfflineManager.OnStartDownload
        {
            add { this.onStartDownload += value; }
            remove { this.onStartDownload -= value; }
        }

        /// <summary>
        /// Track id to downloaded track data. Entries stay here even after the track is marked
        /// removed.
        /// </summary>
        private IDictionary<string, TrackOffline> offlineStorage;
        /// <summary>
        /// Ids hidden from offline play, each holding the same entry it has in offlineStorage.
        /// </summary>
        private IDictionary<string, TrackOffline> removedTracks;
        /// <summary>
        /// Playlist id to the track ids it listed when its download was requested.
        /// </summary>
        private IDictionary<string, IEnumerable<string>> offlinePlaylists;
        /// <summary>
        /// Front entry is the next to download. Ids leave only through TrackDownloaded,
        /// DeleteTracks or ClearCache.
        /// </summary>
        private IList<string> downloadQueue;
        /// <summary>
        /// Ids that failed to download. This list is never persisted, so it resets on restart and
        /// whenever a new playlist download starts.
        /// </summary>
        private IList<string> downloadedWithError;
        /// <summary>
        /// Set by DownloadingTrack and consumed by TrackDownloaded.
        /// </summary>
        private TrackOffline downloadingTrack;

        /// <summary>
        /// Changing any of these keys orphans the state already saved under the old key.
        /// </summary>
        private const string offlineStorageKey = "offline_storage_key";
        private const string removedTracksKey = "offline_removed_key";
        private const string offlinePlaylistKey = "offline_playlist_key";
        private const string downloadQueueKey = "offline_queue_key";

        public OfflineManager(IMediaStorage mediaStorage)
        {
            this.mediaStorage = mediaStorage;
            this.downloadQueue = new List<string>();
            this.offlineStorage = new Dictionary<string, TrackOffline>();
            this.removedTracks = new Dictionary<string, TrackOffline>();
            this.offlinePlaylists = new Dictionary<string, IEnumerable<string>>();
            this.downloadedWithError = new List<string>();
        }

        /// <summary>
        /// Each collection is replaced only when its stored string is not blank, and the new value
        /// overwrites anything added before this call. The event fires only for handlers subscribed
        /// beforehand, letting a queue left from an earlier run resume.
        /// </summary>
        public void SetUp()
        {
            var storedQueue = Settings.AppSettings.GetValueOrDefault(downloadQueueKey, string.Empty);
            if (!string.IsNullOrWhiteSpace(storedQueue))
            {
                downloadQueue = JsonConvert.DeserializeObject<IList<string>>(storedQueue);
            }
            var storedMusicV4 = Settings.AppSettings.GetValueOrDefault(offlineStorageKey, string.Empty);
            if (!string.IsNullOrWhiteSpace(storedMusicV4))
            {
                offlineStorage = JsonConvert.DeserializeObject<IDictionary<string,TrackOffline>>(storedMusicV4);
            }
            var storedPlaylist = Settings.AppSettings.GetValueOrDefault(offlinePlaylistKey, string.Empty);
            if (!string.IsNullOrWhiteSpace(storedPlaylist))
            {
                offlinePlaylists = JsonConvert.DeserializeObject<IDictionary<string, IEnumerable<string>>>(storedPlaylist);
            }
            var storedRemovedTracks = Settings.AppSettings.GetValueOrDefault(removedTracksKey, string.Empty);
            if (!string.IsNullOrWhiteSpace(storedRemovedTracks))
            {
                removedTracks = JsonConvert.DeserializeObject<IDictionary<string, TrackOffline>>(storedRemovedTracks);
            }
            if (downloadQueue.Any())
            {
                this.onStartDownload?.Invoke(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// True as soon as the download is requested, even before any track has finished.
        /// </summary>
        public bool IsPlaylistOffline(string id)
        {
            return offlinePlaylists.ContainsKey(id);
        }
        public bool IsTrackOffline(string id)
        {
            return offlineStorage.ContainsKey(id) && !removedTracks.ContainsKey(id);
        }
        public void DownloadPlaylist(PlaylistPost playlistPost)
        {
            if (!offlinePlaylists.ContainsKey(playlistPost.Playlist.id.ToString()))
            {
                // Clearing errors gives tracks that failed earlier another try.
                downloadedWithError = new List<string>();
                offlinePlaylists.Add(playlistPost.Playlist.id.ToString(), playlistPost.Posts.Select(p => p.Id).ToList());
                AddTracksToDownload(playlistPost);
                StoreData();
                onStartDownload?.Invoke(this, EventArgs.Empty);
            }
        }
        public void DownloadTrack(string id)
        {
            PutTrackToDownload(id);
            StoreData();
            onStartDownload?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The playlist is removed before DeleteTracks runs, so the shared-track check there sees
        /// only the remaining playlists.
        /// </summary>
        public void RemovePlaylist(PlaylistPost playlistPost)
        {
            if (offlinePlaylists.ContainsKey(playlistPost.Playlist.id.ToString()))
            {
                offlinePlaylists.Remove(playlistPost.Playlist.id.ToString());
                DeleteTracks(playlistPost);
                StoreData();
            }
        }

        public string GetTrackToDownload()
        {
            // Returns null when the queue is empty or its front id has failed before, even if
            // later ids have not. The chosen id is moved to the back, not removed. Example: queue
            // [a,b,c] returns a and becomes [b,c,a]. This rotation is saved only at the next
            // StoreData.
            if (downloadQueue.Any() && !downloadedWithError.Contains(downloadQueue.ElementAt(0)))
            {
                var id = downloadQueue.ElementAt(0);
                downloadQueue.Remove(id);
                downloadQueue.Add(id);
                return id;
            }
            return null;
        }
        public TrackOffline GetOfflineTrack(string trackId)
        {
            TrackOffline t;
            // Returns null for an unknown id. Tracks marked removed are still returned, since
            // removedTracks is not checked here.
            offlineStorage.TryGetValue(trackId, out t);
            return t;
        }

        public void TrackDownloaded(string trackId)
        {
            downloadQueue.Remove(trackId);
            // Stores whatever DownloadingTrack last set, without checking its id, so
            // DownloadingTrack must be called with this track first. An existing entry is kept
            // unchanged.
            if (!offlineStorage.ContainsKey(trackId))
            {
                offlineStorage.Add(trackId, downloadingTrack);
            }
            if (removedTracks.ContainsKey(trackId))
            {
                removedTracks.Remove(trackId);
            }
            StoreData();
            downloadingTrack = null;
        }

        public void DownloadingTrack(TrackOffline track)
        {
            downloadingTrack = track;
        }

        /// <summary>
        /// The id stays in the queue. Nothing is persisted here, and GetTrackToDownload skips the
        /// id only while it sits at the front.
        /// </summary>
        public void TrackErrorDownloaded(string trackId)
        {
            if (downloadingTrack?.Id == trackId)
            {
                downloadingTrack = null;
            }
            if (!downloadedWithError.Contains(trackId))
            {
                downloadedWithError.Add(trackId);
            }
        }

        private void AddTracksToDownload(PlaylistPost playlistPost)
        {
            // Reversed because each id is inserted at the front. Posts [x,y,z] go in as z, y, x
            // and leave the queue as [x,y,z,...], keeping playlist order.
            foreach (var post in playlistPost.Posts.Reverse())
            {
                PutTrackToDownload(post.Id);
            }
        }

        private void PutTrackToDownload(string id)
        {
            if (!offlineStorage.ContainsKey(id) && !downloadQueue.Contains(id))
            {
                downloadQueue.Insert(0, id);
            }
            else
            {
                // A stored track marked removed is simply un-hidden instead of downloaded again.
                // An id already queued is left where it is.
                if (offlineStorage.ContainsKey(id) && removedTracks.ContainsKey(id))
                {
                    removedTracks.Remove(id);
                }
            }
        }

        private void DeleteTracks(PlaylistPost playlistPost)
        {
            foreach (var post in playlistPost.Posts)
            {
                // A track is dropped only when no remaining playlist lists it. For example, a
                // track shared with another offline playlist stays available.
                var remove = !offlinePlaylists.Any(of => of.Value.Any(p => p == post.Id));
                if (remove)
                {
                    if (downloadQueue.Contains(post.Id))
                    {
                        downloadQueue.Remove(post.Id);
                    }
                    if (offlineStorage.ContainsKey(post.Id) && !removedTracks.ContainsKey(post.Id))
                    {
                        removedTracks.Add(post.Id, offlineStorage[post.Id]);
                    }
                }
            }
            StoreData();
        }

        /// <summary>
        /// Writes all four persisted collections on every call. The error list and the in-progress
        /// track are not saved.
        /// </summary>
        private void StoreData()
        {
            var serializedQueue = JsonConvert.SerializeObject(downloadQueue);
            Settings.AppSettings.AddOrUpdateValue(downloadQueueKey, serializedQueue);

            var serializedMusicV4 = JsonConvert.SerializeObject(offlineStorage);
            Settings.AppSettings.AddOrUpdateValue(offlineStorageKey, serializedMusicV4);

            var serializedPlaylist = JsonConvert.SerializeObject(offlinePlaylists);
            Settings.AppSettings.AddOrUpdateValue(offlinePlaylistKey, serializedPlaylist);

            var serializedRemovedTracks = JsonConvert.SerializeObject(removedTracks);
            Settings.AppSettings.AddOrUpdateValue(removedTracksKey, serializedRemovedTracks);
        }

        public void ClearCache()
        {
            // offlineStorage is kept while removedTracks is emptied, so every stored track reports
            // offline again afterwards.
            downloadQueue = new List<string>();
            removedTracks = new Dictionary<string, TrackOffline>();
            offlinePlaylists = new Dictionary<string, IEnumerable<string>>();
            downloadedWithError = new List<string>();
            StoreData();
        }
    }
}
