/*
 * Play stores the playlist and builds order, a list of playlist indexes with position pointing
 * into it; Next, Prev and Shuffle move or rebuild these, and PlayCurrent resolves the item's
 * stream URL, prepares the MediaPlayer and starts it. The request counter, bumped by Stop and by
 * every PlayCurrent, lets a PlayCurrent that is still awaiting see that it was superseded and
 * quit. State changes go to the media session, an optional foreground notification and the events,
 * which run on the UI thread once an activity is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Media;
using Android.Support.V4.Media.Session;
using Android.Views;
using Android.Widget;
using Bellalix.Channels.Logic.Music.Offline;
using Bellalix.Models.Analytics.Music;
using Bellalix.Models.Music.New;
using Bellalix.Models.Server.AudioAsset;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.AudioAsset.Podcast;
using Bellalix.Models.Server.AudioAsset.Radio;
using Bellalix.ServerConnection.Managers;
using Bellalix.Services.Analytics;
using Bellalix.Services.Droid.Tools;
using Bellalix.Services.Player.AudioPlayerServices;
using Bellalix.Services.SecurityServices;
using Bellalix.Utils.Droid.Tools;
using Com.Bumptech.Glide;
using XLabs.Ioc;

namespace Bellalix.Services.Droid.AudioPlayerServices
{
    /// <summary>
    /// The music, radio and podcast player: a bound service that plays one item of a playlist at a time,
    /// in list or shuffled order, asking the server for the stream of each item (or reading the offline copy).
    /// MediaPlayerState takes the PlaybackStateCompat values.
    /// </summary>
    [Service]
    public class AudioPlayer : Service, IAudioPlayer
    {
        /// <summary>
        /// The numbering skips 4 and 5 so that the values line up with the PlaybackStateCompat
        /// codes, where 6 is buffering.
        /// </summary>
        public const int StateStopped = 1;
        public const int StatePaused = 2;
        public const int StatePlaying = 3;
        public const int StateBuffering = 6;
        private const int NotificationId = 1;
        /// <summary>
        /// Pixel width and height requested from Glide for the notification and metadata artwork.
        /// </summary>
        private const int ArtworkSize = 512;

        public AudioManager audioManager;
        private MediaPlayer mediaPlayer;
        private MediaSessionCompat mediaSession;
        private MediaMetadataCompat.Builder builder;
        private RemoteViews notificationView;
        private Activity servicesContext;
        /// <summary>
        /// order holds playlist indexes in play order, and position indexes into order, so the
        /// playing item is playlist.GetItem(order[position]); e.g. order [2,0,1] with position 1
        /// plays item 0.
        /// </summary>
        private List<int> order = new List<int>();
        private int position;
        /// <summary>
        /// Incremented by Stop and by each PlayCurrent; a PlayCurrent keeps its own copy and gives
        /// up when the value has changed after an await.
        /// </summary>
        private int request;
        private bool repeat;
        private bool shuffle;
        private bool showBack = true;
        /// <summary>
        /// Sent to the server when asking for a track URL; a change takes effect from the next
        /// track.
        /// </summary>
        private string bitRate = "96";
        private int sessionId;
        /// <summary>
        /// When the current track began playing; default means no play is pending, which
        /// SendAnalyticsInfo checks and then resets.
        /// </summary>
        private DateTime playStart;
        /// <summary>
        /// Resource ids given through SetResourcesForNotification; while notificationLayout is 0,
        /// no notification is shown.
        /// </summary>
        private int notificationLayout, imageViewId, smallIcon, titleId, detailId, prevId, playPauseId, icPlay, icPause;

        public event EventHandler StatusChanged;
        public event EventHandler OnReadyToPlay;
        public event EventHandler OnPreparingTrack;
        public event EventHandler OnPlayerError;
        public event EventHandler OnTrackError;
        public event EventHandler OnSeekFinished;

        public IAudioPlaylist playlist { get; private set; }

        public int MediaPlayerState { get; private set; } = StateStopped;

        public int Duration
        {
            // 0 while no player exists.
            get { return mediaPlayer?.Duration ?? 0; }
        }

        #region Service

        public override void OnCreate()
        {
            base.OnCreate();
            mediaPlayer = new MediaPlayer();
            // A track that ends on its own advances exactly as Next does, including the wrap under
            // repeat and the stop at the end.
            mediaPlayer.Completion += (sender, e) => Next();
            mediaSession = new MediaSessionCompat(this, nameof(AudioPlayer));
            mediaSession.Active = true;
            audioManager = (AudioManager)GetSystemService(AudioService);
        }

        public override IBinder OnBind(Intent intent)
        {
            return new AudioPlayerBinder(this);
        }

        public override void OnDestroy()
        {
            StopNotification();
            mediaPlayer?.Release();
            mediaSession?.Release();
            base.OnDestroy();
        }

        #endregion

        #region IAudioPlayer

        public void Play(IAudioPlaylist playlist, int index)
        {
            // Reports the track that was playing before the playlist is replaced, because
            // SendAnalyticsInfo reads the current track from the old playlist.
            SendAnalyticsInfo();
            this.playlist = playlist;
            // index must lie in 0..Count-1, since CurrentItem reads order[position] without a
            // check; before any shuffle, position equals the playlist index.
            order = Enumerable.Range(0, playlist.Count()).ToList();
            position = index;
            // With shuffle already on, the chosen item stays first and the rest are shuffled after
            // it.
            if (shuffle)
            {
                ShuffleOrder();
            }
            PlayCurrent();
        }

        public void Stop()
        {
            // Bumping request makes any PlayCurrent still waiting for a URL or Prepare give up
            // instead of starting playback after the stop.
            request++;
            SendAnalyticsInfo();
            mediaPlayer?.Stop();
            SetState(StateStopped);
        }

        public void Pause()
        {
            // Only acts while playing; buffering and stopped states are left alone.
            if (IsPlaying())
            {
                mediaPlayer.Pause();
                SetState(StatePaused);
            }
        }

        public void PlayPause()
        {
            // Resumes only from paused; when stopped or buffering the call does nothing, so a
            // stopped player needs Play, Next or Prev to start.
            if (IsPlaying())
            {
                Pause();
            }
            else if (MediaPlayerState == StatePaused)
            {
                mediaPlayer.Start();
                SetState(StatePlaying);
            }
        }

        /// <summary>
        /// Plays the next item in the current order. Past the last one the list starts again when repeat is on;
        /// otherwise the playback stops.
        /// </summary>
        public void Next()
        {
            // e.g. with 3 items, position 2 and repeat on, MoveTo(3) wraps to 0; without repeat it
            // fails and Stop runs.
            if (MoveTo(position + 1))
            {
                PlayCurrent();
            }
            else
            {
                Stop();
            }
        }

        /// <summary>
        /// Plays the previous item; on the first one it goes back to the last when repeat is on, or restarts the item.
        /// </summary>
        public void Prev()
        {
            // e.g. at position 0 with 4 items and repeat on, MoveTo(-1) wraps to (-1 + 4) % 4 = 3.
            if (MoveTo(position - 1))
            {
                PlayCurrent();
            }
            else if (order.Count > 0)
            {
                // position is unchanged, so PlayCurrent fetches the same item's stream again and
                // plays it from the start.
                PlayCurrent();
            }
        }

        public void SeekTo(int millisecond)
        {
            mediaPlayer?.SeekTo(millisecond);
            // Raised right after the seek call is issued, not on the player's own seek-complete
            // signal.
            Raise(OnSeekFinished);
        }

        public void Repeat(bool repeat)
        {
            // Only MoveTo reads this, so it affects the next move, not the item that is playing.
            this.repeat = repeat;
        }

        /// <summary>
        /// Shuffling keeps the current item and plays the others after it in random order; turning it off
        /// goes back to the list order from the current item.
        /// </summary>
        public void Shuffle(bool shuffle)
        {
            this.shuffle = shuffle;
            // With nothing loaded only the flag is stored, and the next Play applies it.
            if (order.Count == 0)
            {
                return;
            }
            if (shuffle)
            {
                ShuffleOrder();
            }
            else
            {
                // position becomes the current item's playlist index, which is also its place in
                // the restored list order; e.g. order [3,0,2,1] at position 0 gives position 3.
                position = order[position];
                order = Enumerable.Range(0, playlist.Count()).ToList();
            }
        }

        public bool IsPlaying()
        {
            return MediaPlayerState == StatePlaying;
        }

        public Track GetCurrentTrack()
        {
            return CurrentItem() as Track;
        }

        public Radio GetCurrentRadio()
        {
            return CurrentItem() as Radio;
        }

        public PodcastEpisode GetCurrentEpisode()
        {
            return CurrentItem() as PodcastEpisode;
        }

        public long GetTrackCurrentTime()
        {
            return mediaPlayer?.CurrentPosition ?? 0;
        }

        public long GetTrackTotalTime()
        {
            return Duration;
        }

        public int GetOriginalTrackPosition()
        {
            // The playlist index of the current item, or 0 when nothing is loaded.
            return order.Count > 0 ? order[position] : 0;
        }

        public void SetUrlImage(string urlImage, string bigUrlImage)
        {
            // Each image loads only if its target exists: the notification view needs a shown
            // notification, and the builder needs metadata from a PlayCurrent.
            if (notificationView != null)
            {
                Glide.With(this).Load(urlImage).Listener(new GlideListener(notificationView, imageViewId)).Into(ArtworkSize, ArtworkSize);
            }
            if (builder != null)
            {
                Glide.With(this).Load(bigUrlImage).Listener(new GlideListenerMetaDataCompat(builder, imageViewId, mediaSession, this)).Into(ArtworkSize, ArtworkSize);
            }
        }

        public void SetSessionId(int sessionId)
        {
            this.sessionId = sessionId;
        }

        #endregion

        #region Settings

        public void SetBitRate(string bitRate)
        {
            this.bitRate = bitRate;
        }

        public void SetServicesContext(Activity activity)
        {
            servicesContext = activity;
        }

        public void ConfigureButtons(bool showBack)
        {
            this.showBack = showBack;
            // Updates a notification that is already shown; later notifications read showBack in
            // UpdateMetadata.
            notificationView?.SetViewVisibility(prevId, showBack ? ViewStates.Visible : ViewStates.Gone);
        }

        public void SetResourcesForNotification(int layout, int imageViewId, int playActionbarDrawable, int titleId, int detailId, int nextId, int prevId, int playPauseId, int icPlayLight, int icPlay, int icPause)
        {
            // Must be called before a track starts for that track to get a notification, since
            // UpdateMetadata skips it while the layout is 0.
            notificationLayout = layout;
            this.imageViewId = imageViewId;
            smallIcon = playActionbarDrawable;
            this.titleId = titleId;
            this.detailId = detailId;
            this.prevId = prevId;
            this.playPauseId = playPauseId;
            this.icPlay = icPlay;
            this.icPause = icPause;
        }

        public MediaMetadataCompat.Builder GetBuilder()
        {
            return builder;
        }

        public void StopNotification()
        {
            // Passing true also removes the notification; clearing notificationView keeps state
            // and button updates away from it until UpdateMetadata builds a new one.
            StopForeground(true);
            notificationView = null;
        }

        /// <summary>
        /// Reports how long the current track has been listened to since it started.
        /// </summary>
        public void SendAnalyticsInfo()
        {
            // Nothing is sent unless a play is pending and the current item is a Track.
            var track = playStart == default(DateTime) ? null : GetCurrentTrack();
            if (track == null)
            {
                return;
            }
            Resolver.Resolve<IAnalyticsManager>()?.LogTrackPlay(new PlayTrackAnalytics
            {
                Time = playStart,
                TrackId = track.id,
                ExternalTrackId = track.externalId,
                Duration = (int)(DateTime.Now - playStart).TotalSeconds,
                Offline = OfflineTrack(track.id) != null,
                Txid = OfflineTrack(track.id)?.OfflineTransactionId,
                UserId = sessionId
            });
            // Cleared so the same play is not reported twice.
            playStart = default(DateTime);
        }

        #endregion

        private IAudioItem CurrentItem()
        {
            // null before any Play or when the order is empty.
            return playlist != null && order.Count > 0 ? playlist.GetItem(order[position]) : null;
        }

        private void ShuffleOrder()
        {
            // Needs a non-empty order, since order[position] is read first; e.g. [0,1,2,3] at
            // position 2 becomes 2 followed by 0, 1 and 3 in random order, with position 0.
            var current = order[position];
            var random = new Random();
            // OrderBy computes one random key per element, so sorting by it gives a random
            // permutation of the other items.
            order = order.Where(i => i != current).OrderBy(i => random.Next()).ToList();
            order.Insert(0, current);
            position = 0;
        }

        private bool MoveTo(int newPosition)
        {
            if (order.Count == 0)
            {
                return false;
            }
            // Out-of-range positions fail without repeat; with repeat they wrap, and adding Count
            // before the modulo keeps -1 from staying negative.
            if (newPosition < 0 || newPosition >= order.Count)
            {
                if (!repeat)
                {
                    return false;
                }
                newPosition = (newPosition + order.Count) % order.Count;
            }
            // The track being left is reported before position changes, while it is still the
            // current item.
            SendAnalyticsInfo();
            position = newPosition;
            return true;
        }

        private async void PlayCurrent()
        {
            // Any later PlayCurrent or Stop bumps request, and the checks after each await then
            // abandon this call.
            var current = ++request;
            var item = CurrentItem();
            // Stops the previous item at once so that it does not keep playing while the new URL
            // is fetched.
            mediaPlayer.Stop();
            UpdateMetadata(item);
            // Set directly instead of through SetState, so StatusChanged is not raised and the
            // notification keeps the pause icon set in UpdateMetadata.
            MediaPlayerState = StateBuffering;
            Raise(OnPreparingTrack);

            var url = await GetStreamUrl(item);
            // A newer request has taken over, so the player is left to it.
            if (current != request)
            {
                return;
            }
            // With no URL, an error is raised and playback stays on this item instead of moving to
            // the next.
            if (string.IsNullOrEmpty(url))
            {
                MediaPlayerState = StateStopped;
                Raise(OnTrackError);
                return;
            }
            try
            {
                // Reset returns the player to idle so that a new data source can follow the
                // previous one.
                mediaPlayer.Reset();
                mediaPlayer.SetDataSource(url);
                // Prepare blocks, so it runs on a pool thread; the next check catches a Stop or a
                // new item during that wait.
                await Task.Run(() => mediaPlayer.Prepare());
                if (current != request)
                {
                    return;
                }
                mediaPlayer.Start();
            }
            catch (Exception)
            {
                MediaPlayerState = StateStopped;
                Raise(OnPlayerError);
                return;
            }
            // The play starts counting for analytics only once playback has really started.
            playStart = DateTime.Now;
            SetState(StatePlaying);
            Raise(OnReadyToPlay);
        }

        private Task<string> GetStreamUrl(IAudioItem item)
        {
            var connectionChannelsManager = Resolver.Resolve<IConnectionChannelsManager>();
            var id = item.id.ToString();
            // Radio and podcast URLs always come from the server; only tracks can play from an
            // offline copy.
            if (item is Radio)
            {
                return connectionChannelsManager.GetRadioUrl(id);
            }
            if (item is PodcastEpisode)
            {
                return connectionChannelsManager.GetPodcastUrl(id);
            }
            var offlineTrack = OfflineTrack(item.id);
            if (offlineTrack != null)
            {
                // The stored file is decrypted into the temp folder as id.mp3 with the track's
                // download key, synchronously, before the completed task is returned.
                var downloaded = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), id + ".hzl");
                var decrypted = Path.Combine(Path.GetTempPath(), id + ".mp3");
                Resolver.Resolve<IKeyService>().DecryptFile(downloaded, decrypted, offlineTrack.DownloadKey);
                return Task.FromResult(decrypted);
            }
            // Tracks not stored offline are streamed at the current bitRate.
            return connectionChannelsManager.GetTrackUrl(id, bitRate);
        }

        private TrackOffline OfflineTrack(long trackId)
        {
            var offlineManager = Resolver.Resolve<IOfflineManager>();
            // null when no offline manager is registered or the track is not stored offline.
            return offlineManager != null && offlineManager.IsTrackOffline(trackId.ToString()) ? offlineManager.GetOfflineTrack(trackId.ToString()) : null;
        }

        private void UpdateMetadata(IAudioItem item)
        {
            // The detail line is the artist for a track, the description for a radio, and the
            // playlist name for anything else.
            var detail = item is Track ? ((Track)item).artistName : item is Radio ? ((Radio)item).description : playlist.name;
            builder = new MediaMetadataCompat.Builder()
                .PutString(MediaMetadataCompat.MetadataKeyTitle, item.name)
                .PutString(MediaMetadataCompat.MetadataKeyArtist, detail);
            mediaSession.SetMetadata(builder.Build());
            // Without notification resources, only the media session gets the metadata.
            if (notificationLayout == 0)
            {
                return;
            }
            notificationView = new RemoteViews(PackageName, notificationLayout);
            notificationView.SetTextViewText(titleId, item.name);
            notificationView.SetTextViewText(detailId, detail);
            notificationView.SetImageViewResource(playPauseId, icPause);
            notificationView.SetViewVisibility(prevId, showBack ? ViewStates.Visible : ViewStates.Gone);
            // Each new item rebuilds the notification and calls StartForeground again with the
            // same id, replacing the one shown.
            StartForeground(NotificationId, new NotificationCompat.Builder(this)
                .SetSmallIcon(smallIcon)
                .SetCustomBigContentView(notificationView)
                .SetOngoing(true)
                .Build());
        }

        private void SetState(int state)
        {
            MediaPlayerState = state;
            // The button shows the pause icon while playing and the play icon in every other
            // state.
            notificationView?.SetImageViewResource(playPauseId, state == StatePlaying ? icPause : icPlay);
            Raise(StatusChanged);
        }

        private void Raise(EventHandler handler)
        {
            if (handler == null)
            {
                return;
            }
            // With an activity set, handlers are posted to its UI thread; otherwise they run on
            // whatever thread raised them.
            if (servicesContext != null)
            {
                servicesContext.RunOnUiThread(() => handler(this, EventArgs.Empty));
            }
            else
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
