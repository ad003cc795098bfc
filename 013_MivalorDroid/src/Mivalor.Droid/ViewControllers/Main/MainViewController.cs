/*
 * Root fragment of the main screen. It builds MainView with a toolbar coloured from the profile,
 * tabs and the player, and it registers itself as DroidApplication.mainViewController. Share links
 * and TuneMojis arrive through shareLinkParser events, which are subscribed only between OnResume
 * and OnPause. Each such event calls CloseOtherViewsIfNeeded, which pops the back stack and starts
 * a 200 ms timer. Once the back stack is empty, ContinueCheckingData opens either the TuneMoji
 * viewer, or a channel timeline followed by a music list or full post. Profile and package changes
 * refresh the toolbar colour and the player buttons.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content.PM;
using Android.OS;
using Mivalor.Droid.CustomControls.Helpers;
using Mivalor.Droid.Factory;
using Mivalor.Droid.Views.Main;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DataLogic.ChannelContentLogic;
using Mivalor.Logic.DataLogic.ChannelLogic;
using Mivalor.Logic.Factories;
using Mivalor.Logic.Premium;
using Mivalor.Logic.SessionLogic;
using Mivalor.Logic.Share;
using Mivalor.Logic.TutorialLogic;
using Mivalor.ViewControllers.Main;
using Mivalor.ViewControllers.Music.MusicList;
using Mivalor.ViewControllers.Timeline;
using Mivalor.ViewControllers.TuneMojiViewer;
using XLabs.Ioc;
using Bellalix.Services.MediaServices;
using Bellalix.Services.PushNotifications;
using Bellalix.Services.Analytics;
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using Bellalix.Models.Views;
using Bellalix.Models.Music;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.AudioAsset.Podcast;
using System.Timers;
using Bellalix.Services;
using Bellalix.Services.Player;
using Bellalix.Services.Player.Droid;
using Bellalix.Models.Server.TuneMojis;
using Android.Support.V4.App;
using Mivalor.Droid.Views.Adapters.General;
using Mivalor.Droid.ViewControllers.OnBoarding.CreateEditChannel;
using Android.Graphics;
using Java.Lang;
using Bellalix.Services.Player.AudioPlayerServices;
using Bellalix.Utils;
using Mivalor.Logic.OnBoarding;
using Bellalix.Services.Droid.AppSettingsServices;
using Android.Content;
using Bellalix.Models.ShareLink;
using Bellalix.Utils.Tools;
using Bellalix.Utils.AppMessage;
using Mivalor.Logic;

namespace Mivalor.Droid.ViewControllers.Main
{
    public class MainViewController : Android.Support.V4.App.Fragment, IMainViewController
    {
        private Android.Views.View view;
        private MainView mainView;
        protected IDataManager dataManager;
        private readonly ITutorialsManager tutorialManager;
        private readonly IChannelContentManager channelContentManager;
        private readonly ISessionManager sessionManager;
        private readonly IAnalyticsManager analyticsManager;
        private readonly IAudioPlayer audioPlayer;
        private readonly IShareLinkParser shareLinkParser;
        /// <summary>
        /// Polls every 200 ms until the back stack is empty. It is replaced on each
        /// CloseOtherViewsIfNeeded call.
        /// </summary>
        private Timer deleteFragmentTimer;
        /// <summary>
        /// The last received share, read by ContinueCheckingData after the fragments have been
        /// popped.
        /// </summary>
        private ShareClientModel shareClientModel;
        private IMusicPostFactory musicFactory;
        private EditProfileChannelViewController editProfileChannelViewController;
        private IUpdateManager updateManager;
        private int REQUEST_IMAGE_UPDATE;
        /// <summary>
        /// Set by OpenTuneMoji and consumed and cleared by ContinueCheckingData.
        /// </summary>
        bool openTuneMoji;
        TuneMoji tuneMoji;
        IPremiumManager premiumManager;
        protected IUserDialogs userDialogs;
        protected ILocalize localizeServices;
        /// <summary>
        /// Passed to MainView in OnCreateView, so it must be set before the view is created.
        /// </summary>
        bool showTutorial;
        public MainViewController(ITutorialsManager tutorialManager, ISessionManager sessionManager,
            IAnalyticsManager analyticsManager, IShareLinkParser shareLinkParser,
            IDataManager dataManager, IChannelContentManager channelContentManager, IMusicPostFactory musicFactory,
            IUpdateManager updateManager, IPremiumManager premiumManager, IUserDialogs userDialogs, ILocalize localizeServices)
        {
            this.tutorialManager = tutorialManager;
            this.sessionManager = sessionManager;
            this.analyticsManager = analyticsManager;
            this.shareLinkParser = shareLinkParser;
            this.dataManager = dataManager;
            // The resolved registration manager is cast to its concrete type. A different
            // registered implementation would throw InvalidCastException here.
            this.audioPlayer = ((AudioPlayerRegistrationManager)Resolver.Resolve<IAudioPlayerRegistrationManager>()).AudioPlayer();
            this.musicFactory = musicFactory;
            this.updateManager = updateManager;
            this.premiumManager = premiumManager;
            this.channelContentManager = channelContentManager;
            this.localizeServices = localizeServices;
			Resolver.Resolve<ILocalize>();
            Resolver.Resolve<IImageEditor<Bitmap>>();
            Resolver.Resolve<IFeedYourChannelManager>();
            Resolver.Resolve<ISocialLogin>();
            Resolver.Resolve<ICustomizeChannelManager>();
            Resolver.Resolve<INetworkChecker>();
            Resolver.Resolve<ICreateChannelManager>();
            this.userDialogs = userDialogs;
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            this.view = inflater.Inflate(Resource.Layout.Main, container, false);
            mainView = new MainView(this.view, this.ChildFragmentManager, showTutorial);
            if (sessionManager.Session != null)
            {
                // The session id is pushed only when a session exists.
                this.audioPlayer?.SetSessionId(sessionManager.Session.Id);
            }
            ((Bellalix.Services.Droid.AudioPlayerServices.AudioPlayer)audioPlayer).ConfigureButtons(Resolver.Resolve<IVisualElementsAvailabilityManager>().IsBackVisible());
            shareLinkParser.IsLogged(true);
            return view;
        }

        public override void OnViewCreated(Android.Views.View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            mainView.InitViewPlayer();
            DroidApplication.canLogout = true;
            // When no profile is loaded, the first entry of ColorsFactory.ColorList is used.
            mainView.InitToolBar(dataManager.Profile != null?dataManager.Profile.Color : ColorsFactory.ColorList[0]);
            mainView.InitTabLayout();
            // Removing before adding keeps exactly one ProfileUpdated subscription even if the
            // view is created several times.
            this.updateManager.OnProfileUpdated -= ProfileUpdated;
            this.updateManager.OnProfileUpdated += ProfileUpdated;
            this.sessionManager.OnPackagesChanged += OnPackagedChanged;
            DroidApplication.mainViewController = this;
            // The screen is blocked with the full-screen progress bar while a pending share or
            // notification is handled below.
            if (shareLinkParser.ShareModel != null || Resolver.Resolve<IMessagingManager>().IsPendingNotification())
            {
                OnBlockScreenEvent(this, true);
            }
            // The task runs on the captured UI synchronization context, so its work and the
            // continuation after the await run on the UI thread. A pending share takes precedence
            // over a pending notification.
            new Task(async () =>
            {
                if (shareLinkParser.ShareModel != null)
                {
                    await shareLinkParser.CheckIfWeHaveShareContentPending();
                }
                else if (Resolver.Resolve<IMessagingManager>().IsPendingNotification())
                {
                    Resolver.Resolve<IMessagingManager>().HandleNotification();
                }
            }).Start(TaskScheduler.FromCurrentSynchronizationContext());
            ShowMessage();
        }

        /// <summary>
        /// Shared show/hide switch for the full-screen progress bar. It also serves as the parser's
        /// OnBlockScreen handler.
        /// </summary>
        void OnBlockScreenEvent(object sender, bool block)
        {
            if (block)
            {
                DroidApplication.ShowProgressBarFullScreen();
            }
            else
            {
                DroidApplication.HideProgressBarFullScreen();
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // These three handlers are attached only while the fragment is resumed. OnPause and
            // RemoveEvents detach the same set.
            shareLinkParser.OnShareTuneMojiRecived += OpenTuneMoji;
            shareLinkParser.OnShareRecived += CheckShareInfo;
            shareLinkParser.OnBlockScreen += OnBlockScreenEvent;
        }

        public override void OnPause()
        {
            base.OnPause();
            shareLinkParser.OnShareTuneMojiRecived -= OpenTuneMoji;
            shareLinkParser.OnShareRecived -= CheckShareInfo;
            shareLinkParser.OnBlockScreen -= OnBlockScreenEvent;
        }

        /// <summary>
        /// Removing a handler that is not attached is a no-op, so calling this together with
        /// OnPause does no harm.
        /// </summary>
        public void RemoveEvents()
        {
            shareLinkParser.OnShareRecived -= CheckShareInfo;
            shareLinkParser.OnShareTuneMojiRecived -= OpenTuneMoji;
            shareLinkParser.OnBlockScreen -= OnBlockScreenEvent;
        }

        public override void OnActivityResult(int requestCode, int resultCode, Android.Content.Intent data)
        {
            // Only a Canceled result reaches the toolbar refresh. Every other result code returns
            // here.
            if (resultCode != (int)Android.App.Result.Canceled)
            {
                return;
            }
            if (requestCode == REQUEST_IMAGE_UPDATE)
            {
                if (mainView != null)
                {
                    mainView.InitToolBar(dataManager.Profile != null ? dataManager.Profile.Color : ColorsFactory.ColorList[0]);
                }
            }
        }

        public void SelectTab(int position)
        {
            // Does nothing until OnCreateView has created mainView.
            mainView?.SelectTab(position);
        }

        public virtual void ShowMessage()
        {
            // All four conditions must hold: a token exists, it has an access token, the user is
            // flagged as new, and the discovery tutorial setting is on. An empty localized message
            // shows no alert.
            if (Mivalor.Logic.Settings.Token != null && Mivalor.Logic.Settings.Token.AccessToken!=null && Mivalor.Logic.Settings.Token.NewUser && Mivalor.Logic.Settings.ShowDialogTutorialDiscovery)
            {
                DroidApplication.currentActivity.RunOnUiThread(delegate
                {
                    var welcomeMessage = localizeServices.GetString("WellComeMessage");

                    if (!string.IsNullOrEmpty(welcomeMessage))
                    {
                        userDialogs.Alert(welcomeMessage);
                    }
                });
            }
        }

        void CheckShareInfo(object sender, ShareClientModel shareClientModl)
        {
            this.shareClientModel = shareClientModl;
            // The parser's pending model is cleared because this controller now holds the share.
            shareLinkParser.ShareModel = null;
            // Only shares that carry a channel or a parent channel start the pop-and-wait flow.
            // The progress bar is hidden in every case.
            if (this.shareClientModel.Channel != null ||
            this.shareClientModel.ParentChannel != null)
            {
                CloseOtherViewsIfNeeded();
            }
            DroidApplication.HideProgressBarFullScreen();
        }

        void ProfileUpdated(object sender, Bellalix.Models.Channels.Channel channel)
        {
            // A null channel leaves the toolbar unchanged.
            if (channel != null)
            {
                mainView.InitToolBar(channel != null? channel.Color: ColorsFactory.ColorList[0]);
            }
        }

        void OpenTuneMoji(object Sender, TuneMoji tuneMoji)
        {
            // The progress bar stays up until ContinueCheckingData opens the viewer and hides it.
            DroidApplication.ShowProgressBarFullScreen();
            CloseOtherViewsIfNeeded();
            this.openTuneMoji = true;
            this.tuneMoji = tuneMoji;
        }

        void CloseOtherViewsIfNeeded()
        {
            // The pop is queued to the UI thread, so fragments may still be on the stack when the
            // timer starts. That is why the timer polls.
            DroidApplication.currentActivity.RunOnUiThread(delegate
            {
                if (DroidApplication.currentActivity.SupportFragmentManager.BackStackEntryCount > 0)
                {
                    DroidApplication.PopAllFragment();
                }
            });

            deleteFragmentTimer?.Stop();
            deleteFragmentTimer?.Dispose();
            // System.Timers.Timer repeats by default, so Elapsed fires every 200 ms on a pool
            // thread until it is stopped.
            deleteFragmentTimer = new System.Timers.Timer(200);
            deleteFragmentTimer.Elapsed += new ElapsedEventHandler(EndTimerCallback);
            deleteFragmentTimer.Start();
        }

        void OpenChannel(Bellalix.Models.Channels.Channel channel)
        {
            DroidApplication.currentActivity.RunOnUiThread(delegate
            {
                // The global channel id and current channel are set before the timeline fragment
                // is loaded and opened.
                DroidApplication.id = channel.Id;
                DroidApplication.CurrentChannel = channel;

                ITimelineViewController timelineViewController = Resolver.Resolve<ITimelineViewController>();
                timelineViewController.Load(channel);
                DroidApplication.OpenFragmentTimeLine((Android.Support.V4.App.Fragment)timelineViewController);
            });
        }

        /// <summary>
        /// Music, playlist and podcast channels count as music. Every other type returns false.
        /// </summary>
        private bool ChannelIsMusic(Bellalix.Models.Channels.Channel channel)
        {
            if (channel.Type == ChannelType.music ||
                channel.Type == ChannelType.playlist ||
                channel.Type == ChannelType.podcast)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Example: if the pop finishes at 350 ms, the 200 ms tick sees a non-zero count and does
        /// nothing. The 400 ms tick sees zero, stops the timer and continues. If the count never
        /// reaches zero, the timer keeps firing.
        /// </summary>
        private async void EndTimerCallback(object sender, ElapsedEventArgs e)
        {
            if (DroidApplication.currentActivity.SupportFragmentManager.BackStackEntryCount == 0)
            {
                deleteFragmentTimer.Stop();
                await ContinueCheckingData();
            }
        }

        /// <summary>
        /// A pending TuneMoji is handled first and returns alone. Otherwise the parent channel is
        /// opened, then the channel. A share with both opens both timelines. A failed access check
        /// shows the ExclusiveContent alert and stops at that step.
        /// </summary>
        private async Task ContinueCheckingData()
        {
            if (this.openTuneMoji)
            {
                ITuneMojiViewerViewController tuneMojiViewerViewController = Resolver.Resolve<ITuneMojiViewerViewController>();
                tuneMojiViewerViewController.LoadTuneMoji(this.tuneMoji);
                // CommitAllowingStateLoss lets the commit go through even after the activity has
                // saved its state. In that case the transaction is not restored later.
                DroidApplication.currentActivity.SupportFragmentManager
                    .BeginTransaction()
                    .Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)tuneMojiViewerViewController)
                    .AddToBackStack(null)
                    .CommitAllowingStateLoss();
                this.openTuneMoji = false;
                this.tuneMoji = null;
                DroidApplication.HideProgressBarFullScreen();
                return;
            }

            if (shareClientModel != null && shareClientModel.ParentChannel != null)
            {
                if (!premiumManager.CheckIfIHaveAccess(shareClientModel.ParentChannel))
                {
                    userDialogs.Alert(localizeServices.GetString("ExclusiveContent"));
                    return;
                }
                OpenChannel(shareClientModel.ParentChannel);
            }

            if (shareClientModel != null && shareClientModel.Channel != null)
            {
                if (!premiumManager.CheckIfIHaveAccess(shareClientModel.Channel))
                {
                    userDialogs.Alert(localizeServices.GetString("ExclusiveContent"));
                    return;
                }

                // All three music types follow the same path. ChannelContent is converted with
                // Convert.ToInt64 to the id of the track to preselect, and that conversion throws
                // if the value is not numeric.
                if (ChannelIsMusic(shareClientModel.Channel))
                {
                    OpenChannel(shareClientModel.Channel);
                    if (shareClientModel.Channel.Type == Bellalix.Models.Channels.ChannelType.playlist)
                    {
                        if (shareClientModel.ChannelContent != null)
                        {
                            OpenMusicListController(shareClientModel.Channel, Convert.ToInt64(shareClientModel.ChannelContent));
                        }
                        else
                        {
                            this.OpenMusicListController(shareClientModel.Channel);
                        }
                    }
                    else if (shareClientModel.Channel.Type == Bellalix.Models.Channels.ChannelType.podcast)
                    {
                        if (shareClientModel.ChannelContent != null)
                        {
                            this.OpenMusicListController(shareClientModel.Channel, Convert.ToInt64(shareClientModel.ChannelContent));
                        }
                        else
                        {
                            this.OpenMusicListController(shareClientModel.Channel);
                        }
                    }
                    else
                    {
                        if (shareClientModel.ChannelContent != null)
                        {
                            this.OpenMusicListController(shareClientModel.Channel, Convert.ToInt64(shareClientModel.ChannelContent));
                        }
                        else
                        {
                            this.OpenMusicListController(shareClientModel.Channel);
                        }
                    }
                }
                else if (shareClientModel != null && shareClientModel.Channel.Type == Bellalix.Models.Channels.ChannelType.standard)
                {
                    OpenChannel(shareClientModel.Channel);
                    if (shareClientModel.ChannelContent != null)
                    {
                        var postId = ((Bellalix.Models.Server.Channels.ChannelContent)shareClientModel.ChannelContent).Id.ToString();
                        Bellalix.Models.Views.PostBase postBase = null;
                        postBase = await this.channelContentManager.GetContent(postId);
                        DroidApplication.currentActivity.RunOnUiThread(() =>
                        {
                            var viewLoader = Resolver.Resolve<IFullPostLoader>();
                            viewLoader.LoadFullPost(postBase);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// The default idTrack of -1 means no track is preselected. Only the channel's first asset
        /// is used, and nothing opens when there are no assets or the factory returns null.
        /// </summary>
        private void OpenMusicListController(Bellalix.Models.Channels.Channel channel, long idTrack = -1)
        {
            IMusicListViewController musicListViewController = Resolver.Resolve<IMusicListViewController>();
            if (channel.Assets.Any())
            {
                PostBase postBase = this.musicFactory.Create(channel.Assets.FirstOrDefault());
                if (postBase != null)
                {
                    musicListViewController.Load((MultiNetworkPostBase)postBase);
                    DroidApplication.currentActivity.RunOnUiThread(() =>
                    {
                        DroidApplication.currentActivity.SupportFragmentManager
                            .BeginTransaction()
                            .SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left, Resource.Animation.slid_in_left, Resource.Animation.slide_out_right)
                            .AddToBackStack(null)
                            .Add(Resource.Id.fullpostFrame, (Android.Support.V4.App.Fragment)musicListViewController)
                            .CommitAllowingStateLoss();
                        if (idTrack != -1)
                        {
                            if (channel.Type == ChannelType.playlist)
                            {
                                // SingleOrDefault returns null when the id is not found and throws
                                // if the id occurs more than once. Example: track ids 10, 20, 30
                                // with idTrack 20 give pos 1 for the mini player.
                                Track track = ((Playlist)((PlaylistPost)postBase).Playlist).tracks.SingleOrDefault(c => c.id == idTrack);
                                if (track != null)
                                {
                                    int pos = ((Playlist)((PlaylistPost)postBase).Playlist).tracks.IndexOf(track);
                                    DroidApplication.viewPlayer?.ShowViewMiniPlayer(MusicListType.Playlist, ((PlaylistPost)postBase).Playlist, pos);
                                    DroidApplication.viewPlayer.ActiveChannelId = ((PlaylistPost)postBase).MusicId;
                                }
                            }
                            else if (channel.Type == ChannelType.podcast)
                            {
                                PodcastEpisode episode = ((Podcast)((PodcastPost)postBase).Playlist).Episodes.SingleOrDefault(c => c.id == idTrack);
                                if (episode != null)
                                {
                                    int pos = ((Podcast)((PodcastPost)postBase).Playlist).Episodes.IndexOf(episode);
                                    DroidApplication.viewPlayer.ShowViewMiniPlayer(MusicListType.Podcast, ((PodcastPost)postBase).Playlist, pos);
                                    DroidApplication.viewPlayer.ActiveChannelId = ((PodcastPost)postBase).MusicId;
                                }
                            }
                        }
                    });
                }
            }
        }

        void OnPackagedChanged(object sender, System.EventArgs e)
        {
            // When packages change, the player buttons are reconfigured with the current
            // back-button visibility.
            if (this.audioPlayer != null)
            {
                ((Bellalix.Services.Droid.AudioPlayerServices.AudioPlayer)audioPlayer).ConfigureButtons(Resolver.Resolve<IVisualElementsAvailabilityManager>().IsBackVisible());
            }
        }

        private void GetShowTutorial()
        {
            if (sessionManager.Session != null)
            {
                // The setting key combines key_tutorial with the session's full name. A missing or
                // empty value sets showTutorial to true. Without a session the field is left
                // unchanged.
                var tutorial = new AppSettings().LoadString(AppSettings.key_tutorial + sessionManager.Session.FullName);
                showTutorial = string.IsNullOrEmpty(tutorial);
            }
        }
    }
}
