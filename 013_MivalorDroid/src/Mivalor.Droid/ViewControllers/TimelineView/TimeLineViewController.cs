/*
 * A fragment that shows one channel's posts as a scrolling timeline, with pull-to-refresh,
 * load-more paging and a floating button that returns to the top. Load or LoadEdit must set the
 * channel before the view is built, because OnCreateView reads its colour and name. Each OnResume
 * calls InitTimeline, which subscribes to the channel content manager's events and asks it for
 * content. The event handlers then rebuild the adapter on the UI thread: a full load replaces the
 * post list, and a refresh puts new posts at its front. Toolbar buttons open edit, share or
 * settings screens, and OnDestroyView and OnDestroy detach the handlers and release the list.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Preferences;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Com.Bumptech.Glide;
using Bellalix.Models;
using Bellalix.Models.Channels;
using Bellalix.Models.Music;
using Bellalix.Models.Views;
using Bellalix.Services.Analytics;
using Bellalix.Services.Player;
using Bellalix.Services.Player.Droid;
using Bellalix.Services.ShareService;
using Bellalix.Utils;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Mivalor.Droid.Adapters.TimelineView;
using Mivalor.Droid.CustomControls.Helpers;
using Mivalor.Droid.Factory;
using Mivalor.Droid.ViewControllers.Music;
using Mivalor.Droid.ViewControllers.OnBoarding.CreateEditChannel;
using Mivalor.Droid.ViewControllers.TimelineView;
using Mivalor.Droid.Views.TimelineView;
using Mivalor.Factory;
using Mivalor.Logic;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DataLogic.ChannelContentLogic;
using Mivalor.Logic.DataLogic.ChannelLogic;
using Mivalor.Logic.Factories;
using Mivalor.Logic.SessionLogic;
using Mivalor.Logic.TutorialLogic;
using Mivalor.ViewControllers;
using Mivalor.ViewControllers.MyChannels;
using Mivalor.ViewControllers.OnBoarding;
using Mivalor.ViewControllers.Settings;
using Mivalor.ViewControllers.Timeline;
using System;
using System.Collections.Generic;
using System.Linq;
using XLabs.Ioc;
using XLabs.Platform.Services;
using AsyncTask = System.Threading.Tasks.Task;
using Toolbar = Android.Support.V7.Widget.Toolbar;


namespace Mivalor.Droid.ViewControllers.TimelineView
{
    /// <summary>
    /// Acts as the SwipeRefreshLayout refresh listener itself, so a pull gesture calls OnRefresh on
    /// this instance.
    /// </summary>
    public class TimeLineViewController : AnimationFragmentController, SwipeRefreshLayout.IOnRefreshListener, ITimelineViewController
    {
        View view;
        SwipeRefreshLayout refreshLayout;
        RecyclerView recyclerView;
        ProgressBar progressBar;
        LinearLayoutManager layoutManager;
        FloatingActionButton floatingActionButton;

        private readonly IDataManager dataManager;
        private readonly IChannelContentManager channelContentManager;
        private readonly IPostsFactory postFactory;
        private readonly IUserDialogs userDialog;
        private readonly ITutorialsManager tutorialManager;
        private readonly IAnalyticsManager analyticsManager;

        private readonly ILocalize localizeServices;
        private readonly ISubscriptionManager subscriptionManager;
        private readonly IAudioPlayerRegistrationManager servicesManager;
        private readonly ISocialInteractionManager socialInteractionManager;
        private readonly IColorsServices<Color> colorService;

        /// <summary>
        /// The list the current adapter is bound to; a full load replaces the whole list, and a
        /// refresh inserts items at index 0.
        /// </summary>
        private List<PostBase> allPosts;
        /// <summary>
        /// Filled from allPosts on each full load through the post factory's video filter.
        /// </summary>
        private List<PostBase> videosPosts;

        /// <summary>
        /// Recreated on every data load, so this field always refers to the adapter most recently
        /// attached to recyclerView.
        /// </summary>
        private TimeLineAdapter adapter;
        private RecyclerViewOnScrollListener onScrollListener;
        private OnLoadMoreListener onLoadMoreListener;

        /// <summary>
        /// Request codes that OnActivityResult compares against.
        /// </summary>
        public static int REQUEST_MUSIC_LIST = 0;
        public static int REQUEST_GROUP_LIST = 1;
        public static int REQUEST_EDIT_CHANNEL = 1;

        private Toolbar toolBar;
        private ImageButton backImageButton;
        private ImageButton settingsImageButton;
        private ImageButton editImageButton;
        private TextView headerToolbarTitle;
        private IShareService shareService;
         private readonly ISessionManager sessionManager;




        /// <summary>
        /// Set by Load or LoadEdit; OnCreateView, InitTimeline and the button handlers dereference
        /// it without a null check.
        /// </summary>
        private Channel currentChannel;
        public TimeLineViewController(IDataManager dataManager, IPostsFactory postFactory, ITutorialsManager tutorialManager, IUserDialogs userDialogs, IChannelContentManager channelContentManager
                                    , IAnalyticsManager analyticsManager, ILocalize localizeServices, ISubscriptionManager subscriptionManager, IColorsServices<Color> colorService, IAudioPlayerRegistrationManager servicesManager, ISocialInteractionManager socialInteractionManager, IShareService shareService, ISessionManager sessionManager)
		{
            this.dataManager = dataManager;
            this.shareService = shareService;
            this.postFactory = postFactory;
            this.tutorialManager = tutorialManager;
            this.userDialog = userDialogs;
            this.channelContentManager = channelContentManager;
            this.analyticsManager = analyticsManager;

            this.localizeServices = localizeServices;
            this.subscriptionManager = subscriptionManager;
            this.colorService = colorService;
            this.servicesManager = servicesManager;
            this.socialInteractionManager = socialInteractionManager;
            this.sessionManager = sessionManager;

            // Publishes this instance through a static application field, so other code can reach
            // the live timeline.
            DroidApplication.timeLineFragment =this;
            // Starts as an empty list so the first adapter built in OnCreateView has something to
            // bind to before any data arrives.
            allPosts = new List<PostBase>();
		}

        /// <summary>
        /// Passed into every TimeLineAdapter this class builds; subclasses can override it to
        /// change that flag for all of them.
        /// </summary>
        protected virtual bool RandomPlay()
        {
            return true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.TimeLineFragment, container, false);



            refreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeContainer);
            refreshLayout.SetOnRefreshListener(this);

            toolBar = ((Toolbar)view.FindViewById(Resource.Id.main_toolbar));
            // Requires currentChannel to be set already; if Load was not called before the view is
            // created, this line throws.
            toolBar.SetBackgroundColor(colorService.GetColor(currentChannel.Color));


            floatingActionButton = (FloatingActionButton)view.FindViewById(Resource.Id.upFab);
            headerToolbarTitle = (TextView)toolBar.FindViewById(Resource.Id.title_text_view_id);
            var fonts = Fonts.Get(FontType.Bold);
            headerToolbarTitle.SetTypeface(fonts, TypefaceStyle.Normal);
            headerToolbarTitle.Visibility = ViewStates.Visible;
            headerToolbarTitle.Text = currentChannel.Name;


            backImageButton = (ImageButton)view.FindViewById(Resource.Id.back_image_button_id);
            backImageButton.Visibility = ViewStates.Visible;
            backImageButton.Click += OnBackButtonClick;

            settingsImageButton = (ImageButton)view.FindViewById(Resource.Id.settings_image_button_id);
            settingsImageButton.Click += OnSettingsImageButtonClick;

            editImageButton = (ImageButton)view.FindViewById(Resource.Id.edit_image_button_id);

            recyclerView = (RecyclerView)view.FindViewById(Resource.Id.recyclerView);
            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            progressBar.Visibility = ViewStates.Visible;

            layoutManager = new LinearLayoutManager(Activity);
            recyclerView.SetLayoutManager(layoutManager);
            // Keeps up to five off-screen item views bound, so scrolling back to them does not
            // rebind them.
            recyclerView.SetItemViewCacheSize(5);

            // The first adapter gets a null scroll listener because onScrollListener does not
            // exist yet; later adapters get it once data loads.
            adapter = new TimeLineAdapter(Activity, allPosts, null, Resolver.Resolve<IColorsServices<Color>>(), userDialog, localizeServices, dataManager, subscriptionManager, true, socialInteractionManager, sessionManager, this.RandomPlay(), recyclerView);
            adapter.TargetFragment = this;
            recyclerView.SetAdapter(adapter);
            onLoadMoreListener = new OnLoadMoreListener();
            // The scroll listener needs the adapter and layout manager, and the load-more listener
            // is given the scroll listener afterwards, so these three lines must stay in this
            // order.
            onScrollListener = new RecyclerViewOnScrollListener(Activity, layoutManager, adapter, recyclerView, onLoadMoreListener);
            onLoadMoreListener.SetInfo(allPosts, adapter, onScrollListener);
            recyclerView.AddOnScrollListener(onScrollListener);

            // These subscriptions are removed again in SetEvents(false) when the view is
            // destroyed.
            DroidApplication.ReloadChannelData += this.ReloadChannelData;
            onScrollListener.OnHideUpButton += this.OnScrollListenerHideUpButton;
            onScrollListener.OnShowUpButton += this.OnScrollListenerShowUpButton;
            floatingActionButton.Click += OnFloatingActionButtonClick;

            return view;
        }
        public override void OnDestroyView()
        {
            // Detaches the handlers before the base class tears down the view, while the widgets
            // they belong to still exist.
            SetEvents(false);
            base.OnDestroyView();
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // When a channel is set, the settings button is hidden whichever branch runs below.
            if (currentChannel != null)
            {
               if (currentChannel.IsProfileChannel)
               {
                    settingsImageButton.Visibility = ViewStates.Gone;
                    editImageButton.Visibility = ViewStates.Visible;
               }
               else
               {
                    settingsImageButton.Visibility = ViewStates.Gone;
               }

                // Editable channels show the edit button with its default icon; the click handler
                // then opens the edit screen.
                if (currentChannel.IsEditable)
                {
                    editImageButton.Visibility = ViewStates.Visible;
                    settingsImageButton.Visibility = ViewStates.Gone;

                }
                else
                {
                    // For a channel that is not editable the same button switches to a share icon,
                    // and OnEditImageButtonClick shares instead of editing.
                    editImageButton.Visibility = ViewStates.Visible;
                    editImageButton.SetImageResource(Resource.Drawable.PlaylistShareSelector);
                }
            }
            // Attached each time the view is created and removed in SetEvents(false), so handlers
            // do not pile up across view rebuilds.
            editImageButton.Click += OnEditImageButtonClick;
        }

        private void OnEditImageButtonClick(object sender, EventArgs e)
        {
			// Shares only when the channel is neither editable nor the profile channel; every
			// other case opens an edit screen.
			if (!currentChannel.IsEditable && !currentChannel.IsProfileChannel)
            {
                ShareChannel();
                return;
			}
            else
            {
                OpenEditChannel();
            }
		}

		public override void OnResume()
		{
			base.OnResume();
			// Reloads the timeline on every resume, including returns from screens pushed on top
			// of this one.
			InitTimeline();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Stops any playing video held by the scroll listener and disposes the load-more
            // listener, but only when both exist.
            if (this.onScrollListener != null && this.onLoadMoreListener != null)
            {
                this.onScrollListener.StopVideo();
                this.onLoadMoreListener.Dispose();
            }

            // Cancels outstanding content queries so their results do not reach a fragment that is
            // going away.
            TokenForQueriesChecker.CancelQueries();

            DroidApplication.ReloadChannelData -= this.ReloadChannelData;
            channelContentManager.OnChannelContentRetrieved -= OnDataRetreived;
            channelContentManager.OnNewChannelContentRetrieved -= NewOnDataRetreived;
            channelContentManager.OnDataError -= OnDataError;
            channelContentManager.OnChannelContentRetrieved -= OnDataRetreived;
            // Resets the channel to the profile, so a later LoadEdit, which only assigns when the
            // field is null, keeps the profile.
            this.currentChannel = dataManager.Profile;
            // Detaching the adapter releases its item views before Glide's memory cache is
            // cleared.
            recyclerView.SetAdapter(null);

            Glide.Get(DroidApplication.currentActivity).ClearMemory();
        }

        public void OnRefresh()
        {
            RefreshItems();
        }

		public override void OnActivityResult(int requestCode, int resultCode, Intent data)
		{
			// Any result code other than 0 leaves the screen unchanged.
			if (resultCode != 0)
			{
				return;
			}

			if (requestCode == REQUEST_MUSIC_LIST || requestCode == REQUEST_GROUP_LIST)
			{
				InitTimeline();
			}

			if (requestCode == REQUEST_EDIT_CHANNEL)
			{
				// Repaints the toolbar with the channel's colour, which the edit screen may have
				// changed.
				toolBar.SetBackgroundColor(colorService.GetColor(currentChannel.Color));
			}
		}


        public void Load(Channel channel)
        {
            // Prefers the cached copy of the channel and falls back to the passed instance only
            // when the cache has no entry for its id.
            currentChannel = dataManager.GetChannelFromCache(channel.Id);

            if (currentChannel == null)
            {
                currentChannel = channel;
            }
        }

        public void LoadEdit(Channel channel)
        {
            // Assigns only when no channel is set yet, so it never replaces a channel that is
            // already loaded.
            if (currentChannel == null)
            {
              currentChannel = channel;
            }
        }

        /// <summary>
        /// Scrolls the nested playlist list inside the adapter to the track last played, but only
        /// when this timeline's first matching audio post belongs to the list the player is
        /// playing.
        /// </summary>
        public void ScrollRecyclerViewToCurrentItem()
        {
            if (adapter != null)
            {
                long currentMusicId = -1;
                if (allPosts == null)
                    return;

                foreach (var currentPost in allPosts)
                {
                    // Takes the first post whose exact type matches the player's list type, a
                    // PlaylistPost for playlists or a PodcastPost for podcasts, and stops looking
                    // at the first match.
                    if (currentPost != null && currentPost.GetType() == typeof(PlaylistPost) && DroidApplication.viewPlayer.MusicListType == MusicListType.Playlist)
                    {
                        currentMusicId = Convert.ToInt64(((PlaylistPost)currentPost).MusicId);
                        break;
                    }
                    else if (currentPost != null && currentPost.GetType() == typeof(PodcastPost) && DroidApplication.viewPlayer.MusicListType == MusicListType.Podcast)
                    {
                        currentMusicId = Convert.ToInt64(((PodcastPost)currentPost).MusicId);
                        break;
                    }
                }

                // If no post matched, currentMusicId stays -1 and is still compared with the
                // player's PlayedListId.
                if (currentMusicId == DroidApplication.viewPlayer.PlayedListId)
                {
                    var prefs = PreferenceManager.GetDefaultSharedPreferences(DroidApplication.currentActivity);
                    long playlistId = ((AudioPlayerRegistrationManager)servicesManager).AudioPlayer().playlist.id;

                    // The last played index is stored in default shared preferences under the
                    // playlist id as a string; 0 is used when there is no entry.
                    var lastPlayedStoredIndex = prefs.GetInt(playlistId.ToString(), 0);

                    var playlistCount = ((AudioPlayerRegistrationManager)servicesManager).AudioPlayer().playlist.Count();
                    // For example, with 10 tracks a stored index of 4 scrolls to 4, an index of 12
                    // falls back to 0, and an empty playlist does not scroll.
                    if (playlistCount > 0 && lastPlayedStoredIndex < playlistCount)
                    {
                        adapter.PlayListRecyclerView?.SmoothScrollToPosition(lastPlayedStoredIndex);
                    }
                    else if (playlistCount > 0)
                    {
                        adapter.PlayListRecyclerView?.SmoothScrollToPosition(0);
                    }

                }
            }
        }

        private void ShareChannel()
        {
            // Shares the channel link with a medium-resolution version of its image and its name.
            shareService.ShareLink(currentChannel.Id,null, null, ImageFormatService.ToSpecificFormat(currentChannel.ImageUrl, Bellalix.Models.ResolutionType.MediumResolution), currentChannel.Name, true);
        }

        private void OpenEditChannel()
        {
            // The profile channel uses the customize screen; the casts assume the resolver returns
            // EditProfileChannelViewController and throw if it does not.
            if (currentChannel.IsProfileChannel)
            {
				var nav = Resolver.Resolve<ICustomizeChannelViewController>();
				((EditProfileChannelViewController)nav).IsCommingFromModify = true;
				nav.Load(currentChannel);
				((EditProfileChannelViewController)nav).SetTimeLine(this);
				// Added over MainPageDroid rather than replacing it, and put on the back stack so
				// Back returns here; state loss is allowed if it commits late.
				DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
					   .Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)nav).AddToBackStack(null).CommitAllowingStateLoss();
            }
            else
            {
				// Other editable channels open the create-channel screen in edit mode, which is
				// given this timeline as well as the channel.
				var nav = Resolver.Resolve<ICreateChannelMyChannelsViewController>();
                DroidApplication.OpenFragmentTimeLine((Android.Support.V4.App.Fragment)nav);
				((Mivalor.Droid.ViewControllers.MyChannels.CreateChannelMyChannelViewController)nav).Load(currentChannel, this);
            }
        }

        void OpenFragment(Android.Support.V4.App.Fragment fragment)
        {
            DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                    .Add(Resource.Id.MainPageDroid, fragment).AddToBackStack(null).CommitAllowingStateLoss();
        }

        void InitTimeline()
        {
			((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
			{
				
				// Unsubscribing before subscribing keeps one handler per event, since this runs on
				// every resume.
				channelContentManager.OnDataError -= OnDataError;
                channelContentManager.OnChannelContentRetrieved -= OnDataRetreived;
                channelContentManager.OnNewChannelContentRetrieved -= this.NewOnDataRetreived;
                channelContentManager.OnChannelDataUpdated -= ChannelDataUpdated;
				channelContentManager.OnDataError += OnDataError;
				channelContentManager.OnChannelContentRetrieved += OnDataRetreived;
                channelContentManager.OnNewChannelContentRetrieved += this.NewOnDataRetreived;
                channelContentManager.OnChannelDataUpdated += ChannelDataUpdated;

                // Sets the refresh spinner's start offset to 65 density-independent pixels and its
                // end to twice that; at density 2.0 that is 130 and 260 pixels.
                int swipePosition = (int)(65 * DroidApplication.currentActivity.Resources.DisplayMetrics.Density);
                refreshLayout.SetProgressViewOffset(true, swipePosition, swipePosition * 2);
				// Asks for fresh content, whose results arrive through OnDataRetreived, and
				// meanwhile shows the posts the factory builds from the channel.
				channelContentManager.GetChannelContent(currentChannel.Id);
				ShowAssets(currentChannel);
				adapter?.NotifyItemChanged(0);
				if (dataManager.Profile != null && !(currentChannel == dataManager.Profile) && Mivalor.Logic.Settings.ShowTimelineTutorial)
				{
				}
				ShowPlayButton();
			});
        }



        void ShowAssets(Channel channel)
        {
            // Builds the posts straight from the channel object; if there are none, the current
            // list and progress bar stay as they are.
            var posts = postFactory.Create(channel);
            if (posts.Any())
            {
                ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                {
                    // Clears all scroll listeners before adding onScrollListener back, so it is
                    // attached only once.
                    recyclerView.ClearOnScrollListeners();
                    onScrollListener.SetPots(posts.ToList());
                    adapter = new TimeLineAdapter(Activity, posts.ToList(), onScrollListener, Resolver.Resolve<IColorsServices<Color>>(), userDialog, localizeServices, dataManager, subscriptionManager, true, socialInteractionManager, sessionManager, this.RandomPlay(), recyclerView);
                    adapter.TargetFragment = this;
                    recyclerView.SetAdapter(adapter);
                    recyclerView.AddOnScrollListener(onScrollListener);
                    onLoadMoreListener.SetInfo(posts.ToList(), adapter, onScrollListener);
                    // With fewer than 3 posts the loading spinner at the end is removed; with 3 or
                    // more it is added so scrolling can request more.
                    if (posts.Count() < 3)
                    {
                        adapter.RemoveSpinnerAtEnd();
                    }
                    else
                    {
                        adapter.AddSpinnerAtEnd();
                    }
                    ShowPlayButton();

                    progressBar.Visibility = ViewStates.Gone;
                });
            }

        }

        void OnDataError(object sender, EventArgs e)
        {
            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                progressBar.Visibility = ViewStates.Gone;
            });
        }

        void ChannelDataUpdated(object sender, Channel channel)
        {
            currentChannel.SocialNetworks = channel.SocialNetworks;
            DroidApplication.CurrentChannel = currentChannel;
            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                adapter?.NotifyItemChanged(0);
            });
        }

        void OnDataRetreived(object sender, IEnumerable<PostBase> posts)
        {
            // The event must deliver a List<PostBase>, because this cast throws for any other
            // IEnumerable.
            this.allPosts = (List<PostBase>)posts;
            analyticsManager.LogScreen("Timeline", "TimelineView", Activity);

            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                // Done on the UI thread, together with the adapter rebuild, from the list just
                // received.
                videosPosts = postFactory.GetOnlyVideos(allPosts).ToList();
                recyclerView.ClearOnScrollListeners();
                onScrollListener.SetPots(allPosts);
                adapter = new TimeLineAdapter(Activity, allPosts, onScrollListener, Resolver.Resolve<IColorsServices<Color>>(), userDialog, localizeServices, dataManager, subscriptionManager, true, socialInteractionManager, sessionManager, this.RandomPlay(), recyclerView);
                adapter.TargetFragment = this;
                recyclerView.SetAdapter(adapter);
                recyclerView.AddOnScrollListener(onScrollListener);
                onLoadMoreListener.SetInfo(allPosts, adapter, onScrollListener);
                // Same threshold as ShowAssets: 2 posts remove the end spinner, 3 or more keep it.
                if (allPosts.Count() < 3)
                {
                    adapter.RemoveSpinnerAtEnd();
                }
                else
                {
                    adapter.AddSpinnerAtEnd();
                }
                ShowPlayButton();

                progressBar.Visibility = ViewStates.Gone;

                // Ends the pull-to-refresh animation, which may have been started by RefreshItems.
                refreshLayout.Refreshing = false;
            });
        }

        void NewOnDataRetreived(object sender, IEnumerable<PostBase> e)
        {
            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                // An empty or null result leaves the list and adapter alone, but the refresh
                // spinner still stops below.
                if (e != null && e.Any())
                {
                    // New posts go at the front, so the newest content shows at the top above what
                    // was already loaded.
                    this.allPosts.InsertRange(0, e);
                    adapter = new TimeLineAdapter(Activity, allPosts, onScrollListener, Resolver.Resolve<IColorsServices<Color>>(), userDialog, localizeServices, dataManager, subscriptionManager, true, socialInteractionManager, sessionManager, this.RandomPlay(), recyclerView);
                    adapter.TargetFragment = this;
                    recyclerView.SetAdapter(adapter);
                    // The scroll listener is not re-added here because it is still attached to
                    // recyclerView from the last full load.
                    onLoadMoreListener.SetInfo(allPosts, adapter, onScrollListener);
                }
                refreshLayout.Refreshing = false;
            });
        }

        void RefreshItems()
        {
            // Asks only for content newer than what is loaded; the results come back through
            // NewOnDataRetreived.
            channelContentManager.GetNewChannelContent();
            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                refreshLayout.Refreshing = true;
            });
        }

        void ReloadChannelData(object sender, EventArgs e)
        {
            // Raised from elsewhere in the application to force a full reload of the current
            // channel.
            channelContentManager.GetChannelContent(currentChannel.Id);
        }

        void ShowPlayButton()
        {
            if (allPosts != null && allPosts.Count > 0)
            {
                allPosts.FirstOrDefault(m => m != null && (m.GetType() == typeof(PlaylistPost) || m.GetType() == typeof(RadioPost) || m.GetType() == typeof(PodcastPost)));
            }
        }

        void OpenEditProfileChannel()
        {
            var nav = Resolver.Resolve<ICustomizeChannelViewController>();
            nav.Load(dataManager.Profile);
            ((EditProfileChannelViewController)nav).IsCommingFromModify = true;
            ((EditProfileChannelViewController)nav).SetTimeLine(this);
            DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                    .Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)nav).AddToBackStack(null).CommitAllowingStateLoss();
        }


        void SetFabButton(int resourceId, bool isFabVisible)
        {
            // Sets visibility, plays the given scale animation, and records the state in the
            // scroll listener so it knows whether to send show or hide next.
            floatingActionButton.Visibility = isFabVisible ? ViewStates.Visible : ViewStates.Gone;
            var animation = AnimationUtils.LoadAnimation(DroidApplication.currentActivity, resourceId);
            floatingActionButton.StartAnimation(animation);
            onScrollListener.IsFabVisible = isFabVisible;
        }

        void OnFloatingActionButtonClick(object sender, EventArgs e)
        {
            // For example, if the last visible position is 40, it smooth-scrolls to 25 and then
            // jumps to 0; at 10 it smooth-scrolls straight to 0.
            var firstVisibleItem = layoutManager.FindLastVisibleItemPosition();
            var distanceToScroll = 15;

            if (firstVisibleItem - distanceToScroll > 0)
            {
                // Subscribes just before the smooth scroll so the handler fires when that scroll
                // reaches its target.
                onScrollListener.OnFabScrollReachPosition += this.OnFabScrollReachDesiredPosition;
                onScrollListener.SetFabScrollStartPosition();
                recyclerView.SmoothScrollToPosition(firstVisibleItem - distanceToScroll);
            }
            else
            {
                recyclerView.SmoothScrollToPosition(0);
            }
        }

        void OnFabScrollReachDesiredPosition(object sender, EventArgs e)
        {
            // Unsubscribes itself so each button press gets exactly one jump to the top.
            onScrollListener.OnFabScrollReachPosition -= this.OnFabScrollReachDesiredPosition;
            recyclerView.ScrollToPosition(0);
            // Hides the button once at the top, because the scroll to 0 is instant.
            SetFabButton(Resource.Animation.ScaleReduce, false);
        }

        void OnScrollListenerShowUpButton(object sender, EventArgs e)
        {
            SetFabButton(Resource.Animation.ScaleGrow, true);
        }

        void OnScrollListenerHideUpButton(object sender, EventArgs e)
        {
            SetFabButton(Resource.Animation.ScaleReduce, false);
        }

        void OnSettingsImageButtonClick(object sender, EventArgs e)
        {
            var nav = Resolver.Resolve<ISettingsViewController>();
            if (nav != null)
            {
                // Opens settings in the fullpostFrame container with slide animations, on the back
                // stack so Back returns here.
                DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction().
                    SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left, Resource.Animation.slid_in_left, Resource.Animation.slide_out_right).
                            AddToBackStack(null).Add(Resource.Id.fullpostFrame, (Android.Support.V4.App.Fragment)nav).CommitAllowingStateLoss();
            }
        }

        void OnBackButtonClick(object sender, EventArgs e)
        {
            // Pops the top back stack entry, which is how this timeline itself is closed.
            DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
        }

        private void SetEvents(bool setEvents)
        {
            // Only the detach path exists; passing true does nothing, and subscriptions are made
            // in OnCreateView, OnViewCreated and InitTimeline instead.
            if (!setEvents)
            {
                backImageButton.Click -= OnBackButtonClick;
                settingsImageButton.Click -= OnSettingsImageButtonClick;
                DroidApplication.ReloadChannelData -= this.ReloadChannelData;
                onScrollListener.OnHideUpButton -= this.OnScrollListenerHideUpButton;
                onScrollListener.OnShowUpButton -= this.OnScrollListenerShowUpButton;
                floatingActionButton.Click -= OnFloatingActionButtonClick;
                editImageButton.Click -= OnEditImageButtonClick;
                channelContentManager.OnDataError -= OnDataError;
                channelContentManager.OnChannelContentRetrieved -= OnDataRetreived;
                channelContentManager.OnNewChannelContentRetrieved -= this.NewOnDataRetreived;
                channelContentManager.OnChannelDataUpdated -= this.ChannelDataUpdated;
                adapter.SetEvents(false);
            }

        }
    }
}
