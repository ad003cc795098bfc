/*
 * Runs the app's floating audio player: one inflated layout holds a small draggable mini player
 * and a full-screen player, and the single viewPlayer panel is moved between the two by animation
 * or by finger drag. Initialize resolves services from the XLabs Resolver, wires touch handlers
 * and subscribes to the shared AudioPlayer's events. A one-shot global layout listener then
 * records the mini and full positions and sizes that every show, hide and drag calculation reads,
 * so those calculations depend on the first layout pass having run. Playback starts through
 * ShowViewMiniPlayer, after which the player's preparing and ready events swap spinners for
 * controls, load lyrics, start a 100 ms timer that advances the seek bar and time label, and save
 * the current track index. Dismiss stops playback and slides the panel off screen, and the list
 * button pops the back stack and reopens the channel's timeline and music list.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Bellalix.Models;
using Bellalix.Models.Channels;
using Bellalix.Models.Music;
using Bellalix.Models.Server.AudioAsset;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.AudioAsset.Radio;
using Bellalix.Models.Views;
using Bellalix.Services.Droid.AudioPlayerServices;
using Bellalix.Services.Player;
using Bellalix.Services.Player.Droid;
using Bellalix.Services.SongsServices;
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.Tools;
using Java.Lang;
using Mivalor.Droid.Factory;
using Mivalor.Droid.ViewControllers.TimelineView;
using Mivalor.Factory;
using Mivalor.Logic;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.Factories;
using Mivalor.Logic.Premium;
using Mivalor.ViewControllers.Music.MusicList;
using Mivalor.ViewControllers.Timeline;
using XLabs.Ioc;
using XLabs.Platform.Services;
using Application = Android.App.Application;
using Color = Android.Graphics.Color;
using Exception = System.Exception;
using Fragment = Android.Support.V4.App.Fragment;
using FrameLayout = Android.Widget.FrameLayout;
using Math = System.Math;
using Object = Java.Lang.Object;
using Timer = System.Timers.Timer;

namespace Mivalor.Droid.Views.MusicViewPlayer
{
    public class ViewPlayer : FrameLayout
    {
        /// <summary>
        /// Child container taken out of the inflated ViewPlayer layout and added to this
        /// FrameLayout; every other view field is looked up inside it.
        /// </summary>
        private RelativeLayout view;
        /// <summary>
        /// The one panel that is the mini player and that is moved and resized onto
        /// viewPlayerFull's rectangle to act as the full player.
        /// </summary>
        private RelativeLayout viewPlayer;
        /// <summary>
        /// Full-player background; its Alpha follows drag progress between 0 (mini) and 1 (full),
        /// and it is Gone while only the mini player shows.
        /// </summary>
        private RelativeLayout fullScreen;
        /// <summary>
        /// Kept at Alpha 0 everywhere it is set here; OnCreatedView reads only its position and
        /// size, as the target rectangle for the full player.
        /// </summary>
        private ImageView viewPlayerFull;

        private ImageButton repeatib;
        private ImageButton previb;
        private ImageView playpauseib;
        private ImageButton nextib;
        private ImageButton randomib;
        private ProgressBar fullvai;
        private ProgressBar progressView;
        private TextView trackcounter;

        private TextView tracktotalcounter;
        private TextView songname;
        private TextView artistname;
        private TextView descriptionname;
        private TextView lyricsTextView;
        private TextView prevLyricsTextView;
        private TextView nextLyricsTextView;
        private ImageView miniplaypause;
        private ImageView miniImageholder;
        private ProgressBar minivai;
        private ImageButton lyricFindImage;

        /// <summary>
        /// Local shuffle toggle, flipped on each press and passed on to the audio player through
        /// Shuffle.
        /// </summary>
        private bool randommode;

        /// <summary>
        /// Local repeat toggle, flipped on each press and passed on to the audio player through
        /// Repeat.
        /// </summary>
        private bool repeatmode;

        /// <summary>
        /// Channel id passed to CanSkipSong and used to fetch the channel when reopening the
        /// timeline; null skips that fetch.
        /// </summary>
        public string ActiveChannelId { get; set; }
        public long PlayedListId { get; private set; }
        public MusicListType MusicListType { get; private set; }

        private VelocityTracker velocityTracker;

        private float xVelocity;
        private float yVelocity;

        private bool isminiopen;

        /// <summary>
        /// Holds whichever value was assigned last: BeginIncreasingPlayerBarTrackCounter sets it
        /// from Duration and compares it with 3600000, while OnReadyToPlay sets it from total time
        /// divided by 1000 and compares it with 3600.
        /// </summary>
        private int trackduration;

        /// <summary>
        /// Running play-time clock shown in trackcounter; only its time-of-day part is printed, and
        /// each timer tick adds 100 ms to it.
        /// </summary>
        private DateTime mmss;
        private bool isFullScreen;
        /// <summary>
        /// True while a rightward drag from the mini player is under way; on finger up it sends
        /// HandleDrag to the dismiss-or-snap-back branch, and Dismiss clears it.
        /// </summary>
        private bool isDismissing;
        /// <summary>
        /// Set when a mini-player drag first goes up and left, which then blocks the horizontal
        /// dismiss gesture for the rest of that drag.
        /// </summary>
        private bool gestureToFullScreen;
        /// <summary>
        /// While true, the timer handler skips its progress and label updates so a seek drag is not
        /// overwritten; cleared on finger up or when a seek finishes.
        /// </summary>
        private bool isDragging;
        private bool isPlaying;

        private SeekBar seekBar;

        /// <summary>
        /// Raw screen coordinates from the previous Move event, used to turn each new Move into a
        /// delta that is added to incX and incY.
        /// </summary>
        private float auxx;
        private float auxy;

        /// <summary>
        /// Latest raw touch position; on finger up in dismiss mode the x value decides between
        /// Dismiss and snapping back.
        /// </summary>
        private float xTapScreen;
        private float yTapScreen;
        /// <summary>
        /// Slope of the line from the mini centre (x1, y1) to the full centre (x2, y2), as change
        /// in x per unit of y, so a drag can follow that diagonal.
        /// </summary>
        private float rectR;
        /// <summary>
        /// Width difference between the full and the mini rectangles; a drag grows the panel from
        /// startSize by this amount times the drag fraction.
        /// </summary>
        private float incSize;

        private float startSize;

        /// <summary>
        /// Horizontal distance over which the mini player fades from Alpha 1 to 0 during a
        /// rightward swipe.
        /// </summary>
        private float outDist;

        /// <summary>
        /// Mini and full rectangles recorded once by OnCreatedView; the show, dismiss and drag
        /// methods all place the panel from these values.
        /// </summary>
        private float viewplayerx;

        private float viewplayery;
        private float viewplayerwidth;
        private float viewplayerheight;
        private float viewplayerfullx;

        private float viewplayerfully;

        private float viewplayerfullwidth;
        private float viewplayerfullheight;

        /// <summary>
        /// True when the next Move starts a new drag: incX and incY restart at zero, and both show
        /// methods set it back to true.
        /// </summary>
        private bool firstTimeMove = true;

        /// <summary>
        /// Centres of the mini (x1, y1) and full (x2, y2) rectangles; y1 - y2 is the vertical drag
        /// distance that maps to a 0-to-1 progress fraction.
        /// </summary>
        private float x1;
        private float x2;
        private float y1;
        private float y2;

        /// <summary>
        /// Drag offsets summed over the Move events of the current drag; the sign selects the
        /// gesture and the size of incY sets the progress.
        /// </summary>
        private float incX;
        private float incY;

        private IAudioPlayerRegistrationManager servicesManager;
        /// <summary>
        /// Cancels the lyrics request of the previous track when a new track starts preparing, and
        /// is replaced with a fresh source each time.
        /// </summary>
        private CancellationTokenSource cancellationToken;

        private AudioPlayer audioPlayer;

        private IUserDialogs userDialog;

        private ILogService logService;
        private ILyricsServices lyricsServices;
        private ILocalize localize;
        private IColorsServices<Color> colorServices;
        private IPremiumLogicManager premiumLogicManager;

        /// <summary>
        /// System.Timers.Timer firing every 100 ms on a pool thread, so its handler hands all view
        /// work to the UI thread.
        /// </summary>
        private Timer playerTimer;

        /// <summary>
        /// Static, so one listener is shared by all instances; each Initialize replaces it with one
        /// that points at the newest ViewPlayer.
        /// </summary>
        private static OnCreatedView treeobserverlistener;

        private EventHandler onDismiss;
        private EventHandler<long> onChangeTrack;

        private MainActivity responsiveuiactivity;

        /// <summary>
        /// Started on finger down and stopped on finger up; the elapsed time separates a quick
        /// flick from a held drag when dismissing.
        /// </summary>
        private Stopwatch timerTapEvent;
        private const int limitClickTime = 500;

        private ImageButton minimizeImageButton;

        private ImageButton viewListImageButton;

        private IDataManager dataManager;
        private IMusicPostFactory musicFactory;
        private IConnectionChannelsManager connectionChannelsManager;
        private IVisualElementsAvailabilityManager visualElementsAvailabilityManager;


        /// <summary>
        /// Created anew on each list-button press; it polls every 200 ms until the back stack is
        /// empty, then runs the navigation.
        /// </summary>
        private Timer deleteFragmentTimer;
        /// <summary>
        /// Fragment found in fullpostFrame during the last ShowMiniPlayer; OnReadyToPlay scrolls it
        /// to the current item when it is a TimeLineViewController.
        /// </summary>
        private Fragment fragmentInContainer;


        /// <summary>
        /// Raised at the end of the Dismiss slide-out animation, after the flags are reset.
        /// </summary>
        public event EventHandler OnDismiss
        {
            add => onDismiss += value;
            remove => onDismiss -= value;
        }

        /// <summary>
        /// Raised from OnReadyToPlay with the id of the track, episode or radio that is now ready.
        /// </summary>
        public event EventHandler<long> OnChangeTrack
        {
            add => onChangeTrack += value;
            remove => onChangeTrack -= value;
        }

        /// <summary>
        /// Button options stored by ConfigureButtons and read by the show, prepare, ready and
        /// previous-button code.
        /// </summary>
        private bool showBack;
        private bool showShuffle;
        private bool showRepeat;

        /// <summary>
        /// All three constructors build the whole view through Initialize, so each one needs a
        /// Context that is a MainActivity.
        /// </summary>
        public ViewPlayer(Context context) : base(context)
        {
            Initialize();
        }

        public ViewPlayer(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public ViewPlayer(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Animates the panel from wherever it is back to the mini rectangle, then makes that
        /// position real: layout size and X/Y are set and scale returns to 1, so later drags start
        /// from true dimensions.
        /// </summary>
        public void ShowMiniPlayer()
        {
            viewPlayer.Alpha = 1;
            viewPlayerFull.Alpha = 0;
            fullScreen.Alpha = 0;

            // Scaling is about the panel centre, so the translation takes off half of the shrink.
            // Example: width 1000 shrinking to 200 gives ScaleX 0.2 and an offset of 1000 * 0.8 /
            // 2 = 400; at X 40 with target 20, finalX = 20 - 40 - 400 = -420.
            var endSize = viewplayerwidth / viewPlayer.Width;
            var scaleY = viewplayerheight / viewPlayer.Height;

            var finalX = viewplayerx - viewPlayer.GetX() -
                         (viewPlayer.Width * (1 - viewplayerwidth / viewPlayer.Width) / 2);
            var finalY = viewplayery - viewPlayer.GetY() -
                         (viewPlayer.Height * (1 - viewplayerheight / viewPlayer.Height) / 2);


            viewPlayer
                .Animate()
                .ScaleX(endSize)
                .ScaleY(scaleY)
                .TranslationXBy(finalX)
                .TranslationYBy(finalY)
                .SetDuration(300)
                .WithEndAction(new Runnable(() =>

                {
                    viewPlayer.LayoutParameters.Width = (int) viewplayerwidth;
                    viewPlayer.LayoutParameters.Height = (int) viewplayerheight;
                    viewPlayer.SetX(viewplayerx);
                    viewPlayer.SetY(viewplayery);
                    viewPlayer.ScaleX = 1;
                    viewPlayer.ScaleY = 1;
                    viewPlayer.RequestLayout();
                    miniplaypause.Alpha = 1;
                    progressView.Alpha = 1;
                    isFullScreen = false;
                    isminiopen = true;
                    firstTimeMove = true;
                    gestureToFullScreen = false;
                    fullScreen.Clickable = false;
                    fullScreen.Visibility = ViewStates.Gone;
                    descriptionname.Visibility = ViewStates.Gone;
                    miniplaypause.Visibility = ViewStates.Visible;
                    progressView.Visibility = ViewStates.Visible;
                    miniplaypause.Alpha = 1;
                    progressView.Alpha = 1;
                    fullvai.Visibility = ViewStates.Gone;
                    // Removing each handler before adding it keeps a single subscription, and
                    // restores the handlers that ShowPlayerList removed.
                    viewPlayer.Touch -= HandleDrag;
                    viewPlayer.Touch += HandleDrag;
                    viewListImageButton.Touch -= ShowPlayerList;
                    viewListImageButton.Touch += ShowPlayerList;
                }));

            // Runs as soon as the animation starts, not when it ends; it assumes the current
            // activity is a FragmentActivity.
            fragmentInContainer =
                ((FragmentActivity) DroidApplication.currentActivity).SupportFragmentManager.FindFragmentById(
                    Resource.Id.fullpostFrame);

            if (fragmentInContainer != null && fragmentInContainer is TimeLineViewController)
            {
                ((TimeLineViewController) fragmentInContainer).ScrollRecyclerViewToCurrentItem();
            }
        }

        /// <summary>
        /// Mirror of ShowMiniPlayer: shows the shuffle and repeat buttons allowed by
        /// ConfigureButtons, hides the mini controls, and animates the panel onto the full
        /// rectangle using the same centre-scale offset formula.
        /// </summary>
        public void ShowFullPlayer()
        {
            repeatib.Visibility = showRepeat ? ViewStates.Visible : ViewStates.Invisible;
            randomib.Visibility = showShuffle ? ViewStates.Visible : ViewStates.Invisible;
            repeatib.Visibility = showRepeat ? ViewStates.Visible : ViewStates.Invisible;

            progressView.Alpha = 0;
            miniplaypause.Alpha = 0;

            firstTimeMove = true;
            isFullScreen = true;
            fullScreen.Alpha = 1;

            var endSize = viewplayerfullwidth / viewPlayer.Width;

            var scaleY = viewplayerfullheight / viewPlayer.Height;

            var finalX = viewplayerfullx - viewPlayer.GetX() -
                         (viewPlayer.Width * (1 - viewplayerfullwidth / viewPlayer.Width) / 2);
            var finalY = viewplayerfully - viewPlayer.GetY() -
                         (viewPlayer.Height * (1 - viewplayerfullheight / viewPlayer.Height) / 2);

            viewPlayer
                .Animate()
                .ScaleX(endSize)
                .ScaleY(scaleY)
                .TranslationXBy(finalX)
                .TranslationYBy(finalY)
                .SetDuration(300)
                .WithEndAction(new Runnable(() =>
                {
                    viewPlayer.LayoutParameters.Width = (int) viewplayerfullwidth;
                    viewPlayer.LayoutParameters.Height = (int) viewplayerfullheight;
                    viewPlayer.SetX(viewplayerfullx);
                    viewPlayer.SetY(viewplayerfully);
                    viewPlayer.ScaleX = 1;
                    viewPlayer.ScaleY = 1;
                    viewPlayer.RequestLayout();
                    // For radios the description is faded in again, because a full-player drag
                    // fades it by the drag fraction.
                    if (((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().playlist.GetType() ==
                        typeof(RadioList))
                        descriptionname.Alpha = 1;
                    isminiopen = false;
                    minivai.Visibility = ViewStates.Gone;
                    fullvai.Visibility = ViewStates.Gone;
                }));
            // Unlike the flags in the end action, the background becomes visible and clickable
            // right away, at the start of the animation.
            fullScreen.Clickable = true;
            fullScreen.Visibility = ViewStates.Visible;


            if (((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().playlist.GetType() == typeof(RadioList))
                descriptionname.Visibility = ViewStates.Visible;
        }


        /// <summary>
        /// Dismisses only when audio is actually playing and either player is shown; otherwise
        /// nothing happens.
        /// </summary>
        public void CheckStatusAndDismissPlayerIfNeeded()
        {
            if (audioPlayer.IsPlaying() && (IsMiniPlayerOpen() || IsFullPlayerOpen()))
            {
                Dismiss();
            }
        }

        public bool IsPlayerOpened()
        {
            return IsMiniPlayerOpen() || IsFullPlayerOpen();
        }

        /// <summary>
        /// Stops the audio and its notification at once, then slides the panel to the right edge at
        /// the mini height; state is reset and OnDismiss raised only after the 300 ms slide ends.
        /// </summary>
        public void Dismiss()
        {
            ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().Stop();
            audioPlayer.StopNotification();
            viewPlayer.Animate()
                .X(Width)
                .Y(viewplayery)
                .SetDuration(300)
                .WithEndAction(new Runnable(() =>
                {
                    fullScreen.Visibility = ViewStates.Invisible;

                    descriptionname.Visibility = ViewStates.Gone;
                    fullScreen.Clickable = false;
                    viewPlayer.Alpha = 0;
                    viewPlayer.Clickable = false;
                    isminiopen = false;
                    isFullScreen = false;
                    minivai.Visibility = ViewStates.Gone;
                    fullvai.Visibility = ViewStates.Gone;
                    isDismissing = false;
                    onDismiss?.Invoke(this, EventArgs.Empty);
                }));
        }

        /// <summary>
        /// Makes the container visible but the panel Invisible, so the panel still takes part in
        /// layout and can be measured without being seen; any failure is only logged.
        /// </summary>
        public void InitializeViewPlayerDimensionsIfNeeded()
        {
            try
            {
                view.Visibility = ViewStates.Visible;
                viewPlayer.Visibility = ViewStates.Invisible;
            }
            catch (Exception ex)
            {
                logService.Report(ex);
            }
        }

        public bool IsFullPlayerOpen()
        {
            return isFullScreen;
        }

        public bool IsMiniPlayerOpen()
        {
            return isminiopen;
        }

        /// <summary>
        /// Starts playing a list at a position and fills in the mini player. Bars are reset to 0
        /// and the mini controls hidden until OnReadyToPlay shows them. When the full player is
        /// open, nothing is loaded or played here: only the background is kept visible and
        /// clickable.
        /// </summary>
        public void ShowViewMiniPlayer(MusicListType typeMusicList, IAudioPlaylist playlist, int currentTrackPosition)
        {
            MusicListType = typeMusicList;
            seekBar.Max = 0;
            seekBar.Progress = 0;
            progressView.Progress = 0;
            progressView.Max = 0;
            // Music hides the radio description; any other type shows the seek bar and hides the
            // artist line.
            if (typeMusicList == MusicListType.Musics)
            {
                descriptionname.Visibility = ViewStates.Gone;
            }
            else
            {
                seekBar.Visibility = ViewStates.Visible;
                artistname.Visibility = ViewStates.Gone;
            }

            // Stops the progress timer left running from the previous track; OnReadyToPlay starts
            // it again for the new one.
            if (playerTimer != null && playerTimer.Enabled)
                playerTimer.Stop();
            viewPlayer.Clickable = true;
            miniplaypause.Visibility = ViewStates.Invisible;
            progressView.Visibility = ViewStates.Invisible;
            playpauseib.Visibility = ViewStates.Visible;
            playpauseib.SetImageResource(Resource.Drawable.ic_play);
            viewPlayer.ForceLayout();
            if (!isFullScreen)
            {
                isminiopen = true;

                fullScreen.Visibility = ViewStates.Gone;
                descriptionname.Visibility = ViewStates.Gone;
                viewPlayer.SetX(viewplayerx);
                viewPlayer.SetY(viewplayery);
                viewPlayer.LayoutParameters.Width = (int) viewplayerwidth;
                viewPlayer.LayoutParameters.Height = (int) viewplayerheight;

                // The list is cast to the concrete type chosen by typeMusicList, so a mismatch or
                // an index out of range throws here and is only logged, leaving the artwork unset.
                try
                {
                    if (typeMusicList == MusicListType.Musics)
                    {
                        viewListImageButton.Visibility = ViewStates.Visible;
                        // Glide loads the normal-size artwork into the mini image with a
                        // placeholder on load or error; both normal and big URLs are also handed
                        // to the audio player through SetUrlImage.
                        Com.Bumptech.Glide.Glide.With((FragmentActivity) DroidApplication.currentActivity)
                            .Load(
                                ImageFormatService.ToSpecificFormat(
                                    ((Playlist) playlist).tracks[currentTrackPosition].imagesUrl,
                                    ResolutionMusicType.Normal)).Placeholder(Resource.Drawable.placeholder_channel)
                            .Error(Resource.Drawable.placeholder_channel).DontAnimate().Into(miniImageholder);
                        ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().SetUrlImage(
                            ImageFormatService.ToSpecificFormat(
                                ((Playlist) playlist).tracks[currentTrackPosition].imagesUrl,
                                ResolutionMusicType.Normal),
                            ImageFormatService.ToSpecificFormat(
                                ((Playlist) playlist).tracks[currentTrackPosition].imagesUrl,
                                ResolutionMusicType.Big));

                        PlayedListId = ((Playlist) playlist).id;
                    }
                    else if (typeMusicList == MusicListType.Radios)
                    {
                        viewListImageButton.Visibility = ViewStates.Gone;
                        Com.Bumptech.Glide.Glide.With((FragmentActivity) DroidApplication.currentActivity)
                            .Load(
                                ImageFormatService.ToSpecificFormat(
                                    ((RadioList) playlist).radios[currentTrackPosition].imagesUrl,
                                    ResolutionMusicType.Normal)).Placeholder(Resource.Drawable.placeholder_channel)
                            .Error(Resource.Drawable.placeholder_channel).DontAnimate().Into(miniImageholder);
                        ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().SetUrlImage(
                            ImageFormatService.ToSpecificFormat(
                                ((RadioList) playlist).radios[currentTrackPosition].imagesUrl,
                                ResolutionMusicType.Normal),
                            ImageFormatService.ToSpecificFormat(
                                ((RadioList) playlist).radios[currentTrackPosition].imagesUrl,
                                ResolutionMusicType.Big));

                        PlayedListId = ((RadioList) playlist).id;
                        // Radios get no next or previous button in the mini setup.
                        nextib.Visibility = ViewStates.Gone;
                        previb.Visibility = ViewStates.Gone;
                    }
                    else if (typeMusicList == MusicListType.Podcast)
                    {
                        viewListImageButton.Visibility = ViewStates.Visible;
                        Com.Bumptech.Glide.Glide.With((FragmentActivity) DroidApplication.currentActivity)
                            .Load(
                                ImageFormatService.ToSpecificFormat(
                                    ((Bellalix.Models.Server.AudioAsset.Podcast.Podcast) playlist).Episodes[
                                        currentTrackPosition].imagesUrl,
                                    ResolutionMusicType.Normal)).Placeholder(Resource.Drawable.placeholder_channel)
                            .Error(Resource.Drawable.placeholder_channel).DontAnimate().Into(miniImageholder);
                        ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().SetUrlImage(
                            ImageFormatService.ToSpecificFormat(
                                ((Bellalix.Models.Server.AudioAsset.Podcast.Podcast) playlist).Episodes[
                                    currentTrackPosition].imagesUrl, ResolutionMusicType.Normal),
                            ImageFormatService.ToSpecificFormat(
                                ((Bellalix.Models.Server.AudioAsset.Podcast.Podcast) playlist).Episodes[
                                    currentTrackPosition].imagesUrl,
                                ResolutionMusicType.Big));

                        PlayedListId = ((Bellalix.Models.Server.AudioAsset.Podcast.Podcast) playlist).id;
                    }
                }
                catch (Exception ex)
                {
                    logService.Report(ex);
                }

                viewPlayer.Visibility = ViewStates.Visible;
                viewPlayer.Alpha = 1;

                // Each branch sets the title text and calls Play at the given position; the
                // isPlaying branches differ only in which views they also make visible again. This
                // block has no try, so a bad index here reaches the caller.
                if (typeMusicList == MusicListType.Musics)
                {
                    songname.Text = ((Playlist) playlist).tracks[currentTrackPosition].name;
                    artistname.Text = ((Playlist) playlist).tracks[currentTrackPosition].artistName;
                    artistname.Visibility = ViewStates.Visible;
                    if (!isPlaying)
                    {
                        ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().Play(playlist,
                            currentTrackPosition);
                        minivai.Visibility = ViewStates.Visible;
                        isPlaying = true;
                    }
                    else
                    {
                        viewPlayer.Visibility = ViewStates.Visible;
                        viewPlayer.Alpha = 1;
                        songname.Text = ((Playlist) playlist).tracks[currentTrackPosition].name;
                        artistname.Text = ((Playlist) playlist).tracks[currentTrackPosition].artistName;
                        artistname.Visibility = ViewStates.Visible;
                        minivai.Visibility = ViewStates.Visible;
                        ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().Play(playlist,
                            currentTrackPosition);
                    }
                }
                else if (typeMusicList == MusicListType.Radios)
                {
                    songname.Text = ((RadioList) playlist).radios[currentTrackPosition].name;
                    descriptionname.Text = ((RadioList) playlist).radios[currentTrackPosition].description;
                    if (!isPlaying)
                    {
                        ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().Play(playlist,
                            currentTrackPosition);
                        minivai.Visibility = ViewStates.Visible;
                        isPlaying = true;
                    }
                    else
                    {
                        viewPlayer.Visibility = ViewStates.Visible;
                        viewPlayer.Alpha = 1;
                        songname.Text = ((RadioList) playlist).radios[currentTrackPosition].name;
                        descriptionname.Text = ((RadioList) playlist).radios[currentTrackPosition].description;
                        descriptionname.Visibility = ViewStates.Visible;
                        minivai.Visibility = ViewStates.Visible;
                        ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().Play(playlist,
                            currentTrackPosition);
                    }
                }
                else if (typeMusicList == MusicListType.Podcast)
                {
                    songname.Text = ((Bellalix.Models.Server.AudioAsset.Podcast.Podcast) playlist).Episodes[
                        currentTrackPosition].name;
                    // Podcasts show no description text.
                    descriptionname.Text = "";
                    if (!isPlaying)
                    {
                        ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().Play(playlist,
                            currentTrackPosition);
                        minivai.Visibility = ViewStates.Visible;
                        isPlaying = true;
                    }
                    else
                    {
                        viewPlayer.Visibility = ViewStates.Visible;
                        viewPlayer.Alpha = 1;
                        songname.Text = ((Bellalix.Models.Server.AudioAsset.Podcast.Podcast) playlist).Episodes[
                            currentTrackPosition].name;
                        descriptionname.Text = "";
                        descriptionname.Visibility = ViewStates.Visible;
                        minivai.Visibility = ViewStates.Visible;
                        ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().Play(playlist,
                            currentTrackPosition);
                    }
                }

                fullScreen.Clickable = false;
            }
            else
            {
                isminiopen = false;
                fullScreen.Clickable = true;
                fullScreen.Visibility = ViewStates.Visible;
            }

            // Set in both the mini and the full case, including the full case where Play was not
            // called here.
            isPlaying = true;
        }

        /// <summary>
        /// Stops and dismisses only when isPlaying is set; errors are logged rather than thrown.
        /// </summary>
        public void HideViewMiniPlayer()
        {
            try
            {
                if (isPlaying)
                {
                    ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().Stop();
                    isPlaying = false;
                    Dismiss();
                }
            }
            catch (Exception ex)
            {
                logService.Report(ex);
            }
        }

        /// <summary>
        /// Only stores the flags; they take effect the next time ShowFullPlayer, PreparingTrack or
        /// OnReadyToPlay runs.
        /// </summary>
        public void ConfigureButtons(bool showShuffle, bool showBack, bool showRepeat)
        {
            this.showBack = showBack;
            this.showShuffle = showShuffle;
            this.showRepeat = showRepeat;
        }


        /// <summary>
        /// Builds the view once per instance. Services are resolved first because audioPlayer is
        /// needed for the event subscriptions. Views are then bound, styled, given handlers, and
        /// the layout listener is registered so geometry is captured after the first layout pass.
        /// </summary>
        private void Initialize()
        {
            connectionChannelsManager = Resolver.Resolve<IConnectionChannelsManager>();
            servicesManager = Resolver.Resolve<IAudioPlayerRegistrationManager>();
            // The registration manager is cast to its concrete class to reach AudioPlayer(), and
            // the result cast again to AudioPlayer; other service types fail here.
            audioPlayer = (AudioPlayer) ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer();
            lyricsServices = Resolver.Resolve<ILyricsServices>();
            userDialog = Resolver.Resolve<IUserDialogs>();
            logService = Resolver.Resolve<ILogService>();
            localize = Resolver.Resolve<ILocalize>();
            colorServices = Resolver.Resolve<IColorsServices<Color>>();
            dataManager = Resolver.Resolve<IDataManager>();
            musicFactory = Resolver.Resolve<IMusicPostFactory>();
            premiumLogicManager = Resolver.Resolve<IPremiumLogicManager>();
            visualElementsAvailabilityManager = Resolver.Resolve<IVisualElementsAvailabilityManager>();

            LayoutInflater inflater = (LayoutInflater) Context.GetSystemService(Context.LayoutInflaterService);

            view = (RelativeLayout) inflater.Inflate(Resource.Layout.ViewPlayer, null);

            view = view.FindViewById<RelativeLayout>(Resource.Id.viewplayerchild);

            fullScreen = view.FindViewById<RelativeLayout>(Resource.Id.viewplayerfullbg);

            repeatib = view.FindViewById<ImageButton>(Resource.Id.viewplayerfullrepeat);
            previb = view.FindViewById<ImageButton>(Resource.Id.viewplayerfullprev);
            playpauseib = view.FindViewById<ImageView>(Resource.Id.viewplayerfullplaypause);
            nextib = view.FindViewById<ImageButton>(Resource.Id.viewplayerfullnext);
            randomib = view.FindViewById<ImageButton>(Resource.Id.viewplayerfullrandom);


            viewPlayerFull = view.FindViewById<ImageView>(Resource.Id.viewplayerfullimage);

            trackcounter = view.FindViewById<TextView>(Resource.Id.viewplayercounter);
            tracktotalcounter = view.FindViewById<TextView>(Resource.Id.viewplayertotalcounter);

            songname = view.FindViewById<TextView>(Resource.Id.viewplayerfullsongname);
            artistname = view.FindViewById<TextView>(Resource.Id.viewplayerfullartistname);
            descriptionname = view.FindViewById<TextView>(Resource.Id.viewplayerdescriptionradios);
            lyricsTextView = view.FindViewById<TextView>(Resource.Id.viewplayerdescriptionlyrics);
            nextLyricsTextView = view.FindViewById<TextView>(Resource.Id.viewplayerdescriptionlyricsnext);
            prevLyricsTextView = view.FindViewById<TextView>(Resource.Id.viewplayerdescriptionlyricsprev);

            lyricFindImage = view.FindViewById<ImageButton>(Resource.Id.lyricfindImage);

            fullvai = view.FindViewById<ProgressBar>(Resource.Id.viewplayerfullviewactivityindicator);

            viewPlayer = view.FindViewById<RelativeLayout>(Resource.Id.viewplayerminilayout);
            miniplaypause = view.FindViewById<ImageView>(Resource.Id.viewplayerminiplaypause);
            miniImageholder = view.FindViewById<ImageView>(Resource.Id.viewplayerminiimageview);
            progressView = view.FindViewById<ProgressBar>(Resource.Id.progressView);
            minivai = view.FindViewById<ProgressBar>(Resource.Id.viewplayerminiviewactivityindicator);


            seekBar = view.FindViewById<SeekBar>(Resource.Id.seekBar1);

            minimizeImageButton = view.FindViewById<ImageButton>(Resource.Id.minimize_image_button_id);
            viewListImageButton = view.FindViewById<ImageButton>(Resource.Id.view_list_image_button_id);

            miniplaypause.Alpha = 1;
            // Context must be a MainActivity; the timer handler uses it to run on the UI thread.
            responsiveuiactivity = (MainActivity) Context;
            var style = TypefaceStyle.Normal;
            // Keeps any bold or italic style from the layout while switching to the main font.
            if (songname.Typeface != null)
            {
                style = songname.Typeface.Style;
            }

            songname.SetTypeface(Fonts.Get(FontType.Main), style);
            songname.SetTextColor(colorServices.GetColor("Grey4"));
            songname.Selected = true;
            artistname.SetTypeface(Fonts.Get(FontType.Main), style);
            artistname.SetTextColor(colorServices.GetColor("Grey4"));

            descriptionname.SetTypeface(Fonts.Get(FontType.Main), style);
            descriptionname.SetTextColor(colorServices.GetColor("Grey4"));

            trackcounter.SetTypeface(Fonts.Get(FontType.Main), style);
            tracktotalcounter.SetTypeface(Fonts.Get(FontType.Main), style);
            lyricsTextView.SetTypeface(Fonts.Get(FontType.Main), style);
            nextLyricsTextView.SetTypeface(Fonts.Get(FontType.Main), style);
            prevLyricsTextView.SetTypeface(Fonts.Get(FontType.Main), style);
            var viewsParams =
                new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent,
                    RelativeLayout.LayoutParams.MatchParent);
            AddView(view, viewsParams);

            view.Alpha = 1;
            view.Visibility = ViewStates.Visible;
            // Called after AddView so the container is already in the hierarchy when it is made
            // visible and the panel hidden.
            InitializeViewPlayerDimensionsIfNeeded();
            progressView.Rotation = -90;
            viewPlayer.Clickable = false;

            // Touch handlers are used instead of Click, so each handler switches on the
            // MotionEvent action and decides for itself whether Down or Up triggers it.
            viewPlayer.Touch += HandleDrag;
            repeatib.Touch += RepeatImageButtonHandleTouch;
            randomib.Touch += RandomImageButtonHandleTouch;
            previb.Touch += PrevibHandleTouch;
            nextib.Touch += NextibHandleTouch;
            minimizeImageButton.Touch += MinimizePlayer;
            viewListImageButton.Touch += ShowPlayerList;
            playpauseib.Touch += PlayPauseHandleClick;
            seekBar.ProgressDrawable = Context.Resources.GetDrawable(Resource.Drawable.progress);
            seekBar.Thumb.SetColorFilter(Color.White, PorterDuff.Mode.SrcAtop);
            seekBar.Enabled = true;
            seekBar.Touch += ScrollBarDuration;
            viewPlayerFull.Alpha = 0;
            // Hidden until ShowViewMiniPlayer sets Alpha back to 1.
            viewPlayer.Alpha = 0;
            fullScreen.Visibility = ViewStates.Gone;
            descriptionname.Visibility = ViewStates.Gone;
            fullvai.BringToFront();
            fullvai.Visibility = ViewStates.Gone;

            // Timer to handle the seek bar update
            playerTimer = new Timer(100);
            playerTimer.Elapsed += PlayerTimerHandleElapsed;

            // Player Events
            audioPlayer.StatusChanged += StatusChanged;
            audioPlayer.OnReadyToPlay += OnReadyToPlay;
            audioPlayer.OnPreparingTrack += OnPreparingTrack;
            audioPlayer.OnPlayerError += PlayerError;
            audioPlayer.OnTrackError += TrackError;
            audioPlayer.OnSeekFinished += ReadyToPlayAfterSeek;

            RequestFocus();

            ForceLayout();

            // Hooks the one-shot geometry capture onto this view's layout pass; OnCreatedView
            // guards with its own flag, so later layouts change nothing.
            treeobserverlistener = new OnCreatedView {Discography = this};

            ViewTreeObserver.AddOnGlobalLayoutListener(treeobserverlistener);
            lyricsTextView.Visibility = ViewStates.Gone;
            nextLyricsTextView.Visibility = ViewStates.Gone;
            prevLyricsTextView.Visibility = ViewStates.Gone;
            cancellationToken = new CancellationTokenSource();
        }

        /// <summary>
        /// Sizes both bars in 100 ms steps to match the timer. Example: Duration 245000 gives Max
        /// 2450, and 2450 ticks of 100 ms cover the 245 s. The label and clock restart at 00:00 and
        /// the timer starts.
        /// </summary>
        private void BeginIncreasingPlayerBarTrackCounter()
        {
            try
            {
                trackduration = audioPlayer.Duration;


                seekBar.Progress = 0;
                progressView.Progress = 0;

                seekBar.Max = trackduration / (100);
                progressView.Max = trackduration / (100);
                trackcounter.Text = "00:00";
                mmss = DateTime.ParseExact("00:00", "mm:ss", null);
                playerTimer.Start();
            }
            catch (Exception ex)
            {
                logService.Report(ex);
            }
        }

        /// <summary>
        /// Completes after 300 ms, the same length as the show and dismiss animations.
        /// </summary>
        private async Task finishAnimation()
        {
            await Task.Delay(300);
        }

        /// <summary>
        /// Turns a touch x on the seek bar into a time and moves both bars and the label to it;
        /// only finger up seeks. Example: trackduration 200000, width 1000, conversion 200; x 437.6
        /// becomes 200 * 437 = 87400 ms, progress 874, label 01:27.
        /// </summary>
        private void ScrollBarDuration(object sender, TouchEventArgs e)
        {
            isDragging = true;
            var x = e.Event.GetX();
            var width = seekBar.Width;

            var conversion = (float) trackduration / width;


            // Both factors are cut to int before multiplying, so a conversion of 200.9 counts as
            // 200.
            var acttime = (int) conversion * (int) x;
            seekBar.Max = trackduration / (100);
            progressView.Max = trackduration / (100);
            int seekBarProgress = acttime / (100);
            seekBar.Progress = seekBarProgress;
            progressView.Progress = seekBarProgress;

            // The label is updated only while the time lies between 0 and the layout width times
            // the conversion.
            if (acttime >= 0 && acttime <= seekBar.LayoutParameters.Width * conversion)
            {
                // Tracks over one hour (3600000 ms) are labelled through a TimeSpan as hh:mm:ss;
                // shorter ones use the mm:ss clock.
                if (trackduration > 3600000)
                {
                    mmss = DateTime.ParseExact("00:00:00", "hh:mm:ss", null);


                    mmss = mmss.AddMilliseconds(Convert.ToDouble(acttime));
                    var time = TimeSpan.FromMilliseconds(acttime);
                    trackcounter.Text = time.ToString("hh\\:mm\\:ss");
                }
                else
                {
                    mmss = DateTime.ParseExact("00:00", "mm:ss", null);
                    mmss = mmss.AddMilliseconds(Convert.ToDouble(acttime));
                    trackcounter.Text = $"{mmss:mm:ss}";
                }
            }

            switch (e.Event.Action)
            {
                case (MotionEventActions.Down):


                    break;
                case (MotionEventActions.Up):


                    // An in-range seek leaves isDragging set until OnSeekFinished runs
                    // ReadyToPlayAfterSeek, so the timer cannot move the bar back meanwhile.
                    if (acttime >= 0 && acttime <= seekBar.LayoutParameters.Width * conversion)
                    {
                        ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().SeekTo(acttime);
                    }
                    else if (acttime < 0)
                    {
                        ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().SeekTo(0);
                    }
                    else if (acttime > trackduration)
                    {
                        nextib.SetImageResource(Resource.Drawable.ic_previous_track);
                        isPlaying = false;
                        trackcounter.Text = "00:00";
                        seekBar.Progress = 0;
                        progressView.Progress = 0;
                        ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().Next();
                        isDragging = false;
                    }
                    else
                    {
                        isDragging = false;
                    }

                    break;
                case (MotionEventActions.Move):


                    break;
            }
        }


        /// <summary>
        /// Runs every 100 ms on a pool thread. While audioManager reports music active and no seek
        /// drag is under way, it steps both bars by one and advances the clock on the UI thread,
        /// then refreshes lyrics for music playlists.
        /// </summary>
        private void PlayerTimerHandleElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (audioPlayer.audioManager.IsMusicActive)
                {
                    responsiveuiactivity.RunOnUiThread(() =>
                    {
                        if (!isDragging)
                        {
                            songname.Selected = true;

                            seekBar.Selected = false;
                            progressView.Selected = false;
                            trackcounter.Selected = false;
                            seekBar.IncrementProgressBy(1);
                            progressView.IncrementProgressBy(1);

                            // The clock stops once the bar reaches Max, so the label does not run
                            // past the track length.
                            if (seekBar.Progress < seekBar.Max)
                            {
                                mmss = mmss.AddMilliseconds(100);
                            }

                            if (trackduration > 3600000)
                            {
                                trackcounter.Text = mmss.ToString("HH\\:mm\\:ss");
                            }
                            else
                            {
                                trackcounter.Text = $"{mmss:mm:ss}";
                            }

                            // Lyrics refresh only for Playlist items, and only when the sentence
                            // at the current play time is not empty and differs from the text
                            // already shown.
                            if (audioPlayer.playlist.GetType() == typeof(Playlist) &&
                                lyricsServices.GetCurrentSentence(
                                        (int) ((AudioPlayerRegistrationManager) servicesManager)
                                                .AudioPlayer()
                                                .GetTrackCurrentTime())
                                    .Current != string.Empty && !string.Equals(lyricsTextView.Text,
                                    lyricsServices.GetCurrentSentence((int) ((AudioPlayerRegistrationManager)
                                        servicesManager).AudioPlayer().GetTrackCurrentTime()).Current))
                            {
                                UpdateLyrics();
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                logService.Report(ex);
            }
        }

        /// <summary>
        /// Fills the previous, current and following lyric lines from the sentence at the current
        /// play time and shows them, but only when lyrics are available.
        /// </summary>
        private void UpdateLyrics()
        {
            if (visualElementsAvailabilityManager.IsLyricsAvailable())
            {
                lyricsTextView.Text = lyricsServices.GetCurrentSentence((int) ((AudioPlayerRegistrationManager)
                    servicesManager).AudioPlayer().GetTrackCurrentTime()).Current;
                prevLyricsTextView.Text = lyricsServices.GetCurrentSentence((int) ((AudioPlayerRegistrationManager)
                    servicesManager).AudioPlayer().GetTrackCurrentTime()).Previous;
                nextLyricsTextView.Text = lyricsServices.GetCurrentSentence((int) ((AudioPlayerRegistrationManager)
                    servicesManager).AudioPlayer().GetTrackCurrentTime()).Following;
                lyricsTextView.Visibility = ViewStates.Visible;
                nextLyricsTextView.Visibility = ViewStates.Visible;
                prevLyricsTextView.Visibility = ViewStates.Visible;
            }
        }

        private void TracksibHandleClick(object sender, EventArgs e)
        {
            ShowMiniPlayer();
        }

        /// <summary>
        /// Collapses to the mini player on finger up; finger down does nothing.
        /// </summary>
        private void MinimizePlayer(object sender, TouchEventArgs e)
        {
            switch (e.Event.Action)
            {
                case (MotionEventActions.Down):

                    break;
                case (MotionEventActions.Up):

                    ShowMiniPlayer();
                    break;
            }
        }

        /// <summary>
        /// Acts on finger down: flips repeat mode, swaps the icon, tells the player, and saves the
        /// current index, since the position may change with the mode.
        /// </summary>
        private void RepeatImageButtonHandleTouch(object sender, TouchEventArgs e)
        {
            try
            {
                switch (e.Event.Action)
                {
                    case (MotionEventActions.Down):


                        if (!repeatmode)
                        {
                            repeatib.SetImageResource(Resource.Drawable.ic_loop_pressed);
                            repeatmode = true;
                            ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().Repeat(true);
                        }
                        else
                        {
                            repeatib.SetImageResource(Resource.Drawable.ic_loop);
                            repeatmode = false;
                            ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().Repeat(false);
                        }

                        SetCurrentPlaylistIndex();
                        break;
                    case (MotionEventActions.Up):
                        break;
                }
            }
            catch (Exception ex)
            {
                logService.Report(ex);
            }
        }

        /// <summary>
        /// Same pattern as repeat: acts on finger down, flips shuffle, swaps the icon and saves the
        /// current index.
        /// </summary>
        private void RandomImageButtonHandleTouch(object sender, TouchEventArgs e)
        {
            try
            {
                switch (e.Event.Action)
                {
                    case (MotionEventActions.Down):


                        if (!randommode)
                        {
                            ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().Shuffle(true);
                            randomib.SetImageResource(Resource.Drawable.ic_shuffle_pressed);
                            randommode = true;
                        }
                        else
                        {
                            ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().Shuffle(false);
                            randomib.SetImageResource(Resource.Drawable.ic_shuffle);
                            randommode = false;
                        }

                        SetCurrentPlaylistIndex();
                        break;
                    case (MotionEventActions.Up):
                        break;
                }
            }
            catch (Exception ex)
            {
                logService.Report(ex);
            }
        }

        /// <summary>
        /// This method handles to on click event change from skip prev track.
        /// </summary>
        private void PrevibHandleTouch(object sender, TouchEventArgs e)
        {
            // Returns at once when the back button is turned off, except for podcasts, which
            // always allow previous.
            if (!showBack &&
                !(((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().playlist is
                    Bellalix.Models.Server.AudioAsset.Podcast.Podcast))
            {
                return;
            }

            switch (e.Event.Action)
            {
                case (MotionEventActions.Down):
                    previb.SetImageResource(Resource.Drawable.ic_previous_track_pressed);
                    break;
                // On release the audio is paused and the counters reset before Prev, and the new
                // index is saved afterwards.
                case (MotionEventActions.Up):
                    previb.SetImageResource(Resource.Drawable.ic_previous_track);
                    ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().Pause();
                    isPlaying = false;
                    trackcounter.Text = "00:00";
                    seekBar.Progress = 0;
                    progressView.Progress = 0;
                    ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().Prev();
                    SetCurrentPlaylistIndex();

                    break;
            }
        }

        /// <summary>
        /// This method handles to on click event change skip next track.
        /// </summary>
        private void NextibHandleTouch(object sender, TouchEventArgs e)
        {
            try
            {
                switch (e.Event.Action)
                {
                    case (MotionEventActions.Down):
                        nextib.SetImageResource(Resource.Drawable.ic_next_track_pressed);
                        break;
                    case (MotionEventActions.Up):
                        // The skip happens only if CanSkipSong allows it for ActiveChannelId; the
                        // icon is restored in both cases.
                        if (premiumLogicManager.CanSkipSong(ActiveChannelId))
                        {
                            isPlaying = false;
                            trackcounter.Text = "00:00";
                            seekBar.Progress = 0;
                            progressView.Progress = 0;
                            ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().Next();
                            SetCurrentPlaylistIndex();
                        }

                        nextib.SetImageResource(Resource.Drawable.ic_next_track);

                        break;
                }
            }
            catch (Exception ex)
            {
                logService.Report(ex);
            }
        }

        /// <summary>
        /// Icons are chosen from the state before the toggle, so they already show the state
        /// PlayPause is about to switch to. miniplaypause is re-enabled at the end for every
        /// action, not only Up.
        /// </summary>
        private void PlayPauseHandleClick(object sender, TouchEventArgs e)
        {
            switch (e.Event.Action)
            {
                case (MotionEventActions.Up):
                    miniplaypause.Enabled = false;
                    if (((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().IsPlaying())
                    {
                        miniplaypause.SetImageResource(Resource.Drawable.player_play_nocircle);
                        playpauseib.SetImageResource(Resource.Drawable.ic_play);
                    }
                    else
                    {
                        miniplaypause.SetImageResource(Resource.Drawable.player_pause_nocircle);
                        playpauseib.SetImageResource(Resource.Drawable.ic_pause);
                    }

                    audioPlayer.PlayPause();

                    break;
            }

            miniplaypause.Enabled = true;
        }

        /// <summary>
        /// Drives every gesture on the panel. Move events drag it between the mini and full
        /// rectangles or slide it right to dismiss, and finger up decides where it settles. dist is
        /// y1 - y2, the vertical gap between the two centres.
        /// </summary>
        private void HandleDrag(object sender, TouchEventArgs e)
        {
            var dist = y1 - y2;

            switch (e.Event.Action)
            {
                case (MotionEventActions.Down):

                    timerTapEvent = Stopwatch.StartNew();

                    // One VelocityTracker is reused across gestures and cleared at each new touch.
                    if (velocityTracker == null)
                    {
                        velocityTracker = VelocityTracker.Obtain();
                    }
                    else
                    {
                         velocityTracker.Clear();
                    }
                    
                    velocityTracker.AddMovement(e.Event);
                    break;
                case (MotionEventActions.Up):
                    timerTapEvent.Stop();
                    var xp = viewPlayer.GetX();
                    var yp = viewPlayer.GetY();

                    // A panel still exactly at the mini position counts as a tap and toggles play
                    // or pause instead of moving.
                    if (!isFullScreen && xp == viewplayerx && yp == viewplayery)
                    {
                        if (((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().IsPlaying())
                        {
                            miniplaypause.SetImageResource(Resource.Drawable.player_play_nocircle);
                            playpauseib.SetImageResource(Resource.Drawable.ic_play);
                        }
                        else
                        {
                            miniplaypause.SetImageResource(Resource.Drawable.player_pause_nocircle);
                            playpauseib.SetImageResource(Resource.Drawable.ic_pause);
                        }

                        audioPlayer.PlayPause();
                    }
                    else if (!isDismissing)
                    {
                        if (isFullScreen)
                        {
                            // From full screen, it collapses only if the panel is below the full
                            // centre line and the summed drag ends downward; otherwise it snaps
                            // back to full.
                            if (viewPlayer.GetY() >= viewplayerfully + viewplayerfullheight / 2 && incY > 0)
                            {
                                ShowMiniPlayer();
                            }
                            else
                            {
                                ShowFullPlayer();
                            }
                        }
                        else
                        {
                            // From the mini player, a y velocity above 400 px/s
                            // (ComputeCurrentVelocity(1000)) or a panel above the full centre line
                            // opens the full player; otherwise it snaps back.
                            if (yVelocity > 400 || viewPlayer.GetY() < viewplayerfully + viewplayerfullheight / 2)
                            {
                                ShowFullPlayer();
                            }
                            else
                            {
                                ShowMiniPlayer();
                            }
                        }
                    }
                    else
                    {
                        // A dismiss swipe must last over 100 ms, and then needs an x velocity
                        // above 2000 px/s or a finger past viewplayerx + viewplayerheight; quicker
                        // or shorter swipes snap back.
                        if (timerTapEvent.ElapsedMilliseconds > 100)
                        {
                            if (xVelocity > 2000 || xTapScreen >= viewplayerx + viewplayerheight)
                            {
                                Dismiss();
                            }
                            else
                            {
                                ShowMiniPlayer();
                            }
                        }
                        else
                        {
                            ShowMiniPlayer();
                        }
                    }

                    gestureToFullScreen = false;

                    break;
                case (MotionEventActions.Move):

                    velocityTracker.AddMovement(e.Event);
                    velocityTracker.ComputeCurrentVelocity(1000);
                    xVelocity = velocityTracker.XVelocity;
                    yVelocity = velocityTracker.YVelocity;

                    xTapScreen = e.Event.RawX;
                    yTapScreen = e.Event.RawY;
                    if (firstTimeMove)
                    {
                        incX = 0;
                        incY = 0;
                        auxx = xTapScreen;
                        auxy = yTapScreen;
                        firstTimeMove = false;
                    }
                    else
                    {
                        incX = incX + xTapScreen - auxx;
                        incY = incY + yTapScreen - auxy;
                        auxx = xTapScreen;
                        auxy = yTapScreen;
                    }

                    if (!isFullScreen)
                    {
                        fullScreen.Visibility = ViewStates.Visible;
                        viewPlayer.RequestLayout();

                        // Up and left from the mini player grows the panel along the diagonal.
                        // Example: x1 100, y1 1800, x2 540, y2 700 gives dist 1100, rectR -0.4;
                        // incY -550 puts the centre at (320, 1250) with fraction 0.5, so size 150
                        // + 850 * 0.5 = 575.
                        if (incX < 0 && incY < 0)
                        {
                            gestureToFullScreen = true;
                            isDismissing = false;
                            var newy = y1 + incY;
                            var newx = incY * rectR + x1;
                            progressView.Alpha = 0;
                            miniplaypause.Alpha = 0;
                            var newSize = startSize + incSize * ((float) Math.Abs(incY) / dist);
                            newx = newx - newSize / 2;
                            newy = newy - newSize / 2;

                            // Moves only while the top edge stays between the full top and half a
                            // mini width above the mini centre, so the panel stays on the path.
                            if (newy >= viewplayerfully && newy <= y1 - viewplayerwidth / 2)
                            {
                                viewPlayer.SetX(newx);
                                viewPlayer.SetY(newy);
                                viewPlayer.LayoutParameters.Width = (int) newSize;
                                viewPlayer.LayoutParameters.Height = (int) newSize;

                                fullScreen.Alpha = (float) Math.Abs(incY) / dist;
                            }
                        }

                        // A rightward drag that has not turned into a full-screen gesture enters
                        // dismiss mode: the panel keeps its mini size and height and fades as it
                        // slides.
                        if (incX > 0 && !gestureToFullScreen)
                        {
                            isDismissing = true;
                            viewPlayer.Alpha = 1 - incX / outDist;
                            viewPlayer.SetX(x1 + incX - viewplayerwidth / 2);
                            viewPlayer.SetY(y1 - (viewplayerheight - viewplayerheight / 2));

                            viewPlayer.LayoutParameters.Width = (int) viewplayerwidth;
                            viewPlayer.LayoutParameters.Height = (int) viewplayerheight;
                        }
                    }
                    else
                    {
                        // From full screen the panel shrinks back along the same line as incY
                        // grows, and the background fades by the same fraction.
                        var newy = y2 + incY;
                        var newx = (newy - y1) * rectR + x1;
                        var newSize = startSize + incSize * (1 - (float) Math.Abs(incY) / dist);
                        newx = newx - newSize / 2;
                        newy = newy - newSize / 2;

                        if (newy >= viewplayerfully && newy <= y1 - viewplayerheight / 2)
                        {
                            viewPlayer.SetX(newx);

                            viewPlayer.SetY(newy);

                            viewPlayer.LayoutParameters.Width = (int) newSize;
                            viewPlayer.LayoutParameters.Height = (int) newSize;
                            fullScreen.Alpha = 1 - (float) Math.Abs(incY) / dist;
                            viewPlayer.RequestLayout();

                            if (((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().playlist.GetType() ==
                                typeof(RadioList))
                                descriptionname.Alpha = 1 - (float) Math.Abs(incY) / dist;
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Puts the UI into a loading state for a new item: the spinner for the current mode,
        /// hidden mini controls, isPlaying cleared. Title, artwork and bars are then set up for
        /// each list type; the timer stops for music and podcasts until OnReadyToPlay restarts it.
        /// </summary>
        private void PreparingTrack()
        {
            try
            {
                if (!isFullScreen)
                {
                    minivai.Visibility = ViewStates.Visible;
                }

                if (isFullScreen)
                {
                    fullvai.Visibility = ViewStates.Visible;
                    fullvai.Alpha = 1;
                }

                miniplaypause.Visibility = ViewStates.Invisible;
                progressView.Visibility = ViewStates.Invisible;
                descriptionname.Visibility = ViewStates.Gone;
                isPlaying = false;

                if (((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().playlist.GetType() ==
                    typeof(Playlist))
                {
                    playerTimer.Stop();

                    var currentTrack = ((AudioPlayerRegistrationManager) servicesManager)
                        .AudioPlayer()
                        .GetCurrentTrack();

                    artistname.Text = currentTrack.artistName;
                    songname.Text = currentTrack.name;

                    Com.Bumptech.Glide.Glide.With((FragmentActivity) DroidApplication.currentActivity)
                        .Load(ImageFormatService.ToSpecificFormat(currentTrack.imagesUrl, ResolutionMusicType.Normal))
                        .Placeholder(Resource.Drawable.placeholder_channel)
                        .Error(Resource.Drawable.placeholder_channel).DontAnimate().Into(miniImageholder);

                    ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().SetUrlImage(
                        ImageFormatService.ToSpecificFormat(currentTrack.imagesUrl,
                            ResolutionMusicType.Normal),
                        ImageFormatService.ToSpecificFormat(currentTrack.imagesUrl,
                            ResolutionMusicType.Big));


                    seekBar.Visibility = ViewStates.Visible;
                    seekBar.Max = 0;
                    seekBar.Progress = 0;
                    progressView.Progress = 0;
                    progressView.Max = 0;
                    trackcounter.Visibility = ViewStates.Gone;
                    tracktotalcounter.Visibility = ViewStates.Gone;
                    // Seeking within music is allowed only when the back button is allowed, and
                    // the previous icon shows a disabled look otherwise.
                    seekBar.Enabled = showBack;

                    if (((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().playlist.GetType() !=
                        typeof(RadioList))
                    {
                        if (showBack)
                        {
                            previb.SetImageResource(Resource.Drawable.ic_previous_track);
                        }
                        else
                        {
                            previb.SetImageResource(Resource.Drawable.ic_previous_track_disabled);
                        }
                    }

                    previb.Visibility = ViewStates.Visible;
                }
                else if (((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().playlist.GetType() ==
                         typeof(RadioList))
                {
                    // Radios show no previous button, no seek bar and no counters; the description
                    // is shown only in the full player.
                    var radio = ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().GetCurrentRadio();
                    if (isFullScreen)
                        descriptionname.Visibility = ViewStates.Visible;
                    else
                        descriptionname.Visibility = ViewStates.Gone;
                    previb.Visibility = ViewStates.Gone;
                    seekBar.Enabled = true;
                    seekBar.Visibility = ViewStates.Gone;
                    descriptionname.Text = radio.description;
                    songname.Text = radio.name;


                    Com.Bumptech.Glide.Glide.With((FragmentActivity) DroidApplication.currentActivity)
                        .Load(ImageFormatService.ToSpecificFormat(radio.imagesUrl, ResolutionMusicType.Normal))
                        .Placeholder(Resource.Drawable.placeholder_channel)
                        .Error(Resource.Drawable.placeholder_channel).DontAnimate().Into(miniImageholder);

                    ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().SetUrlImage(
                        ImageFormatService.ToSpecificFormat(radio.imagesUrl, ResolutionMusicType.Normal),
                        ImageFormatService.ToSpecificFormat(radio.imagesUrl, ResolutionMusicType.Big));
                    trackcounter.Visibility = ViewStates.Gone;
                    tracktotalcounter.Visibility = ViewStates.Gone;
                    progressView.Progress = 0;
                }
                else
                {
                    // Any other list type, in practice podcasts, gets an enabled previous button
                    // and seek bar, with bars reset until ready.
                    previb.Visibility = ViewStates.Visible;
                    previb.SetImageResource(Resource.Drawable.ic_previous_track);

                    seekBar.Enabled = true;
                    playerTimer.Stop();

                    var episode = ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer()
                        .GetCurrentEpisode();

                    if (isFullScreen)
                    {
                        descriptionname.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        descriptionname.Visibility = ViewStates.Gone;
                    }

                    songname.Text = episode.name;
                    Com.Bumptech.Glide.Glide.With((FragmentActivity) DroidApplication.currentActivity)
                        .Load(ImageFormatService.ToSpecificFormat(
                                episode.imagesUrl,
                                ResolutionMusicType.Normal))
                        .Placeholder(Resource.Drawable.placeholder_channel)
                        .Error(Resource.Drawable.placeholder_channel).DontAnimate().Into(miniImageholder);

                    ((AudioPlayerRegistrationManager) servicesManager).AudioPlayer().SetUrlImage(
                        ImageFormatService.ToSpecificFormat(episode.imagesUrl,
                            ResolutionMusicType.Normal),
                        ImageFormatService.ToSpecificFormat(episode.imagesUrl, ResolutionMusicType.Big));
                    seekBar.Max = 0;
                    seekBar.Progress = 0;
                    progressView.Progress = 0;
                    progressView.Max = 0;
                    trackcounter.Visibility = ViewStates.Gone;
                    tracktotalcounter.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                logService.Report(ex);
            }
        }

        /// <summary>
        /// On release it removes the drag and list handlers so further touches do nothing during
        /// navigation; ShowMiniPlayer adds them back.
        /// </summary>
        private void ShowPlayerList(object sender, TouchEventArgs e)
        {
            switch (e.Event.Action)
            {
                case MotionEventActions.Down:
                    break;
                case MotionEventActions.Up:

                    viewPlayer.Touch -= HandleDrag;
                    viewListImageButton.Touch -= ShowPlayerList;

                    GoToTimeLine();

                    break;
            }
        }

        private void GoToTimeLine()
        {
            CloseOtherViewsIfNeeded();
        }

        /// <summary>
        /// Pops all fragments on the UI thread, then starts a 200 ms poll that runs the navigation
        /// once the back stack is empty.
        /// </summary>
        private void CloseOtherViewsIfNeeded()
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                if (((FragmentActivity) DroidApplication
                    .currentActivity).SupportFragmentManager.BackStackEntryCount > 0)
                {
                    DroidApplication.PopAllFragment();
                }
            });

            deleteFragmentTimer = new Timer(200);
            deleteFragmentTimer.Elapsed += EndTimerCallback;
            deleteFragmentTimer.Start();
        }

        /// <summary>
        /// Runs on a timer thread and waits until the back stack is empty; the timer is stopped
        /// first, before any await. Radios reopen only the timeline; music and podcasts also open
        /// the list at the current item; then the mini player is shown.
        /// </summary>
        private async void EndTimerCallback(object sender, ElapsedEventArgs e)
        {
            if (((FragmentActivity) DroidApplication.currentActivity)
                .SupportFragmentManager.BackStackEntryCount == 0)
            {
                deleteFragmentTimer.Stop();

                var channels = dataManager.MyChannels;
                long currentTrackId = 0;
                // currentTrackId stays -1 for radios and unknown types, so only music and podcasts
                // go on to open a music list.
                if (audioPlayer.playlist.GetType() == typeof(Playlist))
                {
                    currentTrackId = audioPlayer.GetCurrentTrack().id;
                }
                else if (audioPlayer.playlist.GetType() == typeof(RadioList))
                {
                    currentTrackId = -1;
                    var channel = DroidApplication.viewPlayer.ActiveChannelId == null
                        ? null
                        : await dataManager.GetChannelFromServer(DroidApplication.viewPlayer.ActiveChannelId.ToString());

                    if (channel != null)
                    {
                        DroidApplication.CurrentChannel = channel;
                        OpenTimelineViewController(channel);
                    }

                    DroidApplication.currentActivity.RunOnUiThread(() => ShowMiniPlayer());
                }
                else if (audioPlayer.playlist.GetType() == typeof(Bellalix.Models.Server.AudioAsset.Podcast.Podcast))
                {
                    currentTrackId = audioPlayer.GetCurrentEpisode().id;
                }
                else
                {
                    currentTrackId = -1;
                }

                if (currentTrackId != -1)
                {
                    if (DroidApplication.viewPlayer.ActiveChannelId != null)
                    {
                        var channel =
                            await dataManager.GetChannelFromServer(
                                DroidApplication.viewPlayer.ActiveChannelId.ToString());

                        if (channel != null)
                        {
                            DroidApplication.CurrentChannel = channel;
                            OpenTimelineViewController(channel);
                            OpenMusicListController(channel, currentTrackId);
                        }
                    }


                    DroidApplication.currentActivity.RunOnUiThread(() => ShowMiniPlayer());
                }
            }
        }

        /// <summary>
        /// On the UI thread, records the channel id on DroidApplication, loads a resolved timeline
        /// controller with the channel and opens it.
        /// </summary>
        private void OpenTimelineViewController(Channel channel)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                DroidApplication.id = channel.Id;
                ITimelineViewController fragment = Resolver.Resolve<ITimelineViewController>();
                fragment.Load(channel);

                DroidApplication.OpenFragmentTimeLine((Fragment) fragment);
            });
        }

        /// <summary>
        /// Opens the music list for the channel's first music, playlist or podcast asset. Example:
        /// assets Video, Radio, Playlist, Music give index 2. With no such asset, Min over an empty
        /// nullable sequence gives null and so -1, and nothing opens.
        /// </summary>
        private void OpenMusicListController(Channel channel, long idTrack = -1)
        {
            var musicListViewController = Resolver.Resolve<IMusicListViewController>();

            if (channel.Assets.Any())
            {
                int assetIndex = channel.Assets.Select((value, index) =>
                        new
                        {
                            value,
                            index
                        })
                    .Where(x => x.value.Type == AssetType.Music || x.value.Type == AssetType.Playlist ||
                                x.value.Type == AssetType.Podcast)
                    .Min(x => (int?) x.index) ?? -1;

                // Any exception from creating or loading the post is swallowed, so nothing opens
                // and nothing is reported.
                if (assetIndex != -1)
                {
                    try
                    {
                        PostBase postBase = musicFactory.Create(channel.Assets.ToList()[assetIndex]);

                        if (postBase != null)
                        {
                            musicListViewController.Load((MultiNetworkPostBase) postBase);
                            // Adds the list over fullpostFrame with slide animations and a
                            // back-stack entry; CommitAllowingStateLoss also commits after the
                            // activity state has been saved.
                            DroidApplication.currentActivity.RunOnUiThread(() =>
                            {
                                ((FragmentActivity) DroidApplication.currentActivity).SupportFragmentManager
                                    .BeginTransaction()
                                    .SetCustomAnimations(Resource.Animation.slide_in_right,
                                        Resource.Animation.slide_out_left,
                                        Resource.Animation.slid_in_left,
                                        Resource.Animation.slide_out_right)
                                    .AddToBackStack(null)
                                    .Add(Resource.Id.fullpostFrame, (Fragment) musicListViewController)
                                    .CommitAllowingStateLoss();

                                // When a track id is given, restarts playback at that item's
                                // position in the freshly loaded list; an id not in the list gives
                                // IndexOf -1.
                                if (idTrack != -1)
                                {
                                    if (channel.Type == ChannelType.Discography)
                                    {
                                        Track track =
                                            ((Playlist) ((PlaylistPost) postBase).Playlist).tracks.FirstOrDefault(c => c.id == idTrack);

                                        int trackPosition =
                                            ((Playlist) ((PlaylistPost) postBase).Playlist).tracks.IndexOf(track);

                                        DroidApplication.viewPlayer?.ShowViewMiniPlayer(MusicListType.Musics,
                                            ((PlaylistPost) postBase).Playlist,
                                            trackPosition);
                                    }
                                    else if (channel.Type == ChannelType.Podcast)
                                    {
                                        Bellalix.Models.Server.AudioAsset.Podcast.PodcastEpisode track =
                                            ((Bellalix.Models.Server.AudioAsset.Podcast.Podcast) ((PodcastPost) postBase)
                                                .Playlist).Episodes.FirstOrDefault(c => c.id == idTrack);

                                        int trackPosition =
                                            ((Bellalix.Models.Server.AudioAsset.Podcast.Podcast) ((PodcastPost) postBase)
                                                .Playlist)
                                            .Episodes.IndexOf(track);

                                        DroidApplication.viewPlayer.ShowViewMiniPlayer(MusicListType.Podcast,
                                            ((PodcastPost) postBase).Playlist,
                                            trackPosition);
                                    }
                                }
                            });
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// MediaPlayerState 2 shows the play icons, 3 the pause icons; other states leave them
        /// unchanged.
        /// </summary>
        private void StatusChanged(object sender, EventArgs e)
        {
            if (audioPlayer.MediaPlayerState == 2)
            {
                miniplaypause.SetImageResource(Resource.Drawable.player_play_nocircle);
                playpauseib.SetImageResource(Resource.Drawable.ic_play);
            }

            if (audioPlayer.MediaPlayerState == 3)
            {
                miniplaypause.SetImageResource(Resource.Drawable.player_pause_nocircle);
                playpauseib.SetImageResource(Resource.Drawable.ic_pause);
            }
        }

        /// <summary>
        /// Switches from loading to playing: spinners hidden, pause icons shown, the mini player
        /// opened if no player is open, OnChangeTrack raised and the index saved. Music and
        /// podcasts also get counters, a total-time label and the progress timer.
        /// </summary>
        private void OnReadyToPlay(object sender, EventArgs e)
        {
            minivai.Visibility = ViewStates.Gone;
            fullvai.Visibility = ViewStates.Gone;
            isPlaying = true;

            if (!isFullScreen)
            {
                miniplaypause.Visibility = ViewStates.Visible;
                progressView.Visibility = ViewStates.Visible;
                miniplaypause.Alpha = 1;
                progressView.Alpha = 1;
                if (!IsPlayerOpened())
                {
                    ShowMiniPlayer();
                }
            }
            else if (!IsPlayerOpened())
            {
                ShowFullPlayer();
            }

            playpauseib.Visibility = ViewStates.Visible;
            miniplaypause.SetImageResource(Resource.Drawable.player_pause_nocircle);
            playpauseib.SetImageResource(Resource.Drawable.ic_pause);

            if ((audioPlayer.playlist.GetType() == typeof(Playlist)) ||
                audioPlayer.playlist.GetType() == typeof(Bellalix.Models.Server.AudioAsset.Podcast.Podcast))
            {
                if (audioPlayer.playlist.GetType() == typeof(Playlist))
                {
                    onChangeTrack?.Invoke(this, audioPlayer.GetCurrentTrack().id);

                    SetCurrentPlaylistIndex();
                    if (fragmentInContainer is TimeLineViewController)
                    {
                        ((TimeLineViewController) fragmentInContainer).ScrollRecyclerViewToCurrentItem();
                    }


                    if (showShuffle)
                    {
                        randomib.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        randomib.Visibility = ViewStates.Invisible;
                    }
                }
                else
                {
                    onChangeTrack?.Invoke(this, audioPlayer.GetCurrentEpisode().id);

                    SetCurrentPlaylistIndex();
                    if (fragmentInContainer is TimeLineViewController)
                    {
                        ((TimeLineViewController) fragmentInContainer).ScrollRecyclerViewToCurrentItem();
                    }

                    if (showShuffle)
                    {
                        randomib.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        randomib.Visibility = ViewStates.Invisible;
                    }
                }

                // Total time is in seconds for the hour check, but the label formats Duration as
                // milliseconds. Example: Duration 3725000 is over 3600 s, shown as 01:02:05.
                trackduration = (int) audioPlayer.GetTrackTotalTime() / 1000;

                var time = TimeSpan.FromMilliseconds(audioPlayer.Duration);
                if (trackduration > 3600)
                {
                    tracktotalcounter.Text = time.ToString(@"hh\:mm\:ss");
                }
                else
                {
                    tracktotalcounter.Text = time.ToString(@"mm\:ss");
                }


                trackcounter.Visibility = ViewStates.Visible;
                tracktotalcounter.Visibility = ViewStates.Visible;
                seekBar.Visibility = ViewStates.Visible;
                repeatib.Visibility = showRepeat ? ViewStates.Visible : ViewStates.Invisible;
                // The timer starts only if it is not already running.
                if (!playerTimer.Enabled)
                {
                    BeginIncreasingPlayerBarTrackCounter();
                }
            }
            else
            {
                trackcounter.Visibility = ViewStates.Gone;
                tracktotalcounter.Visibility = ViewStates.Gone;
                seekBar.Visibility = ViewStates.Gone;
                randomib.Visibility = showShuffle ? ViewStates.Visible : ViewStates.Invisible;
                repeatib.Visibility = showRepeat ? ViewStates.Visible : ViewStates.Invisible;

                // Any list type other than Playlist or Podcast is read through GetCurrentRadio.
                onChangeTrack?.Invoke(this, audioPlayer.GetCurrentRadio().id);

                SetCurrentPlaylistIndex();
                progressView.Progress = 0;
            }

            // Lists with fewer than two items hide both skip buttons. Longer music lists still
            // disable seeking when back is not allowed.
            if (audioPlayer.playlist.Count() < 2)
            {
                nextib.Visibility = ViewStates.Gone;
                previb.Visibility = ViewStates.Gone;
            }
            else
            {
                nextib.Visibility = ViewStates.Visible;
                previb.Visibility = ViewStates.Visible;
                if (audioPlayer.playlist.GetType() == typeof(Playlist) && !showBack)
                {
                    seekBar.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Prepares the loading state, then clears old lyrics. For music with a network connection,
        /// lyrics are fetched under a fresh cancellation token that replaces the previous track's
        /// one; lyrics show only if the response and track are present. The else branch hides
        /// lyrics for other types; offline music leaves visibility unchanged.
        /// </summary>
        private async void OnPreparingTrack(object sender, EventArgs e)
        {
            PreparingTrack();
            lyricsServices.ClearLyric();
            lyricsTextView.Text = "";
            prevLyricsTextView.Text = "";
            nextLyricsTextView.Text = "";

            if (audioPlayer.playlist.GetType() == typeof(Playlist))
            {
                if (Resolver.Resolve<INetwork>().InternetConnectionStatus() != NetworkStatus.NotReachable)
                {
                    Lyrics lyrics = null;
                    if (visualElementsAvailabilityManager.IsLyricsAvailable())
                    {
                        cancellationToken.Cancel();
                        cancellationToken = new CancellationTokenSource();
                        lyrics = 
                            await connectionChannelsManager.GetLyrics(audioPlayer.GetCurrentTrack().id.ToString(),
                                cancellationToken.Token);
                    }

                    if (lyrics != null && lyrics.Response != null && lyrics.Track != null)
                    {
                        lyricsServices.LoadLyrics(lyrics);
                        lyricsTextView.Visibility = ViewStates.Visible;
                        nextLyricsTextView.Visibility = ViewStates.Visible;
                        prevLyricsTextView.Visibility = ViewStates.Visible;

                        lyricFindImage.Visibility = ViewStates.Invisible;
                    }
                    else
                    {
                        lyricsTextView.Visibility = ViewStates.Gone;
                        nextLyricsTextView.Visibility = ViewStates.Gone;
                        prevLyricsTextView.Visibility = ViewStates.Gone;

                        lyricFindImage.Visibility = ViewStates.Gone;
                    }
                }
            }
            else
            {
                lyricsTextView.Visibility = ViewStates.Invisible;
                nextLyricsTextView.Visibility = ViewStates.Invisible;
                prevLyricsTextView.Visibility = ViewStates.Invisible;

                lyricFindImage.Visibility = ViewStates.Invisible;
            }
        }

        /// <summary>
        /// Player and track errors both show the localized errorstreaming alert and then dismiss,
        /// which also stops playback.
        /// </summary>
        private void PlayerError(object sender, EventArgs e)
        {
            userDialog.Alert(localize.GetString("errorstreaming"), null, null, null, null, null, 1000);
            Dismiss();
        }

        private void TrackError(object sender, EventArgs e)
        {
            userDialog.Alert(localize.GetString("errorstreaming"), null, null, null, null, null, 1000);
            Dismiss();
        }

        /// <summary>
        /// Seek completion clears isDragging so the timer resumes stepping the bar, and hides both
        /// spinners.
        /// </summary>
        private void ReadyToPlayAfterSeek(object sender, EventArgs e)
        {
            isDragging = false;
            minivai.Visibility = ViewStates.Gone;
            fullvai.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Saves the original track position under the playlist id in default shared preferences.
        /// Example: playlist 42 at position 3 stores key "42" = 3. Apply writes asynchronously.
        /// </summary>
        private void SetCurrentPlaylistIndex()
        {
            if (audioPlayer != null && audioPlayer.playlist != null)
            {
                var id = audioPlayer.playlist.id;
                int originalTrackPosition = audioPlayer.GetOriginalTrackPosition();

                ISharedPreferencesEditor editor =
                    Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(DroidApplication.currentActivity)
                        .Edit();
                editor.PutInt(id.ToString(), originalTrackPosition);
                editor.Apply();
            }
        }

        /// <summary>
        /// One-shot global layout listener that captures the mini and full geometry once real sizes
        /// exist and derives the drag constants from them. Discography must be set before the first
        /// layout.
        /// </summary>
        public class OnCreatedView : Object, ViewTreeObserver.IOnGlobalLayoutListener
        {
            public ViewPlayer Discography { get; set; }

            private bool firstTime = true;

            public void OnGlobalLayout()
            {
                if (firstTime)
                {
                    firstTime = false;
                    Discography.viewplayerx = Discography.viewPlayer.GetX();
                    Discography.viewplayery = Discography.viewPlayer.GetY();
                    Discography.viewplayerwidth = Discography.viewPlayer.Width;
                    Discography.viewplayerheight = Discography.viewPlayer.Height;

                    Discography.viewplayerfullx = Discography.viewPlayerFull.GetX();
                    Discography.viewplayerfully = Discography.viewPlayerFull.GetY();
                    Discography.viewplayerfullheight = Discography.viewPlayerFull.Height;
                    Discography.viewplayerfullwidth = Discography.viewPlayerFull.Width;
                    Discography.x1 = Discography.viewplayerx + Discography.viewplayerwidth / 2;
                    Discography.y1 = Discography.viewplayery + Discography.viewplayerheight / 2;
                    Discography.x2 = Discography.viewplayerfullx + Discography.viewplayerfullwidth / 2;
                    Discography.y2 = Discography.viewplayerfully + Discography.viewplayerfullheight / 2;
                    Discography.rectR = (Discography.x2 - Discography.x1) / (Discography.y2 - Discography.y1);
                    Discography.incSize = Discography.viewplayerfullwidth - Discography.viewplayerwidth;
                    Discography.startSize = Discography.viewplayerwidth;
                    // Example: container width 1080, x1 100, mini width 150 gives outDist 1080 -
                    // 100 + 75 = 1055 px of horizontal drag for a full fade.
                    Discography.outDist = Discography.Width - Discography.x1 +
                                          Discography.viewplayerwidth / 2;

                    Discography.fullScreen.Alpha = 0;

                    var viewsParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent,
                        RelativeLayout.LayoutParams.MatchParent);
                    // Fresh LayoutParams carry no positioning rules from the layout file, so from
                    // then on the panel is placed only by SetX and SetY at the recorded size.
                    Discography.viewPlayer.LayoutParameters = viewsParams;

                    Discography.viewPlayer.LayoutParameters.Width = (int) Discography.viewplayerwidth;
                    Discography.viewPlayer.LayoutParameters.Height = (int) Discography.viewplayerheight;

                    Discography.viewPlayer.SetX(Discography.viewplayerx);
                    Discography.viewPlayer.SetY(Discography.viewplayery);
                }
            }
        }
    }
}
