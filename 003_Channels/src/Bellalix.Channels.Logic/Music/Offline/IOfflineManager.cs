/*
 * Contract for offline music. It starts playlist and track downloads, exposes GetTrackToDownload
 * for picking a track, and records each download through DownloadingTrack, TrackDownloaded or
 * TrackErrorDownloaded. It also answers offline checks by id and clears the cache. OnStartDownload
 * signals when downloading starts.
 */
using Bellalix.Models.Music.New;
using Bellalix.Models.Views;
using System;

namespace Bellalix.Channels.Logic.Music.Offline
{
    public interface IOfflineManager
    {
        event EventHandler OnStartDownload;

        void SetUp();

        bool IsTrackOffline(string id);

        bool IsPlaylistOffline(string id);

        void DownloadPlaylist(PlaylistPost playlistPost);

        void DownloadTrack(string id);

        void RemovePlaylist(PlaylistPost playlistPost);

        string GetTrackToDownload();

        TrackOffline GetOfflineTrack(string id);

        void DownloadingTrack(TrackOffline track);

        void TrackDownloaded(string trackId);

        void TrackErrorDownloaded(string trackId);

        void ClearCache();
    }
}
