/*
 * Fills a RecyclerView timeline from a list of PostBase items. When existsFirstItemHeader is set,
 * adapter position 0 is a channel header row and every post index is the adapter position minus
 * one. GetItemViewType returns the position, so OnCreateViewHolder gets the adapter position and
 * picks a layout for the post there. OnBindViewHolder then asks CheckItemType for the post's kind
 * and hands the holder to the matching SetData* method. Null entries are spinner rows, added and
 * removed by AddSpinnerAtEnd and RemoveSpinnerAtEnd. The constructor subscribes to the shared
 * player's track-change event, and SetEvents(false) must detach it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;

using Android.Content;
using Android.Graphics;
using Android.Support.Percent;
using Android.Support.V7.Widget;
using Android.Text.Util;
using Android.Views;
using Android.Widget;

using Java.Text;

using Mivalor.Droid.Views.TimelineView;
using Mivalor.Droid.Views.TimelineView.ViewHolders;
using Mivalor.Droid.ViewControllers.TimelineView;

using Com.Bumptech.Glide;
using XLabs.Ioc;
using Mivalor.ViewControllers.Timeline;
using Mivalor.ViewControllers.Music.MusicList;

using Bellalix.Models;
using Bellalix.Models.Views;
using Android.Support.V4.App;
using System;
using Bellalix.Utils.Tools;

using Mivalor.Logic.DataLogic.ChannelLogic;
using static Mivalor.Logic.Settings;
using Mivalor.Utils;
using Mivalor.Droid.Views.Adapters.General;
using Mivalor.Droid.Views.Helper;
using Mivalor.Droid.CustomControls.CustomRecyclerView;
using Mivalor.Droid.Views.Search.ViewHolders;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DataLogic.ChannelContentLogic;
using Mivalor.Logic.SessionLogic;
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using Mivalor.ViewControllers.OnBoarding;
using Bellalix.Utils.AppMessage;
using Bellalix.Models.Channels;
using Mivalor.ViewControllers.PhoneNumber;

namespace Mivalor.Droid.Adapters.TimelineView
{
    public partial class TimeLineAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Rows shown after the optional header. A null entry is a placeholder that renders as the
        /// empty or spinner row. Every position-based method indexes this list directly, so its
        /// order must match what the RecyclerView was last notified about.
        /// </summary>
        List<PostBase> posts;
        /// <summary>
        /// Set as the target fragment of the music-list and group-story fragments opened from
        /// OnHeaderItemClick, so their results come back tagged with REQUEST_MUSIC_LIST or
        /// REQUEST_GROUP_LIST.
        /// </summary>
        public Android.Support.V4.App.Fragment TargetFragment { get; set; }

        private IOnLoadMoreListener onLoadMoreListener;

        /// <summary>
        /// Color lookup by name. It resolves the text and link constants below and the channel's
        /// color string into Android colors for text, links and backgrounds.
        /// </summary>
        private IColorsServices<Color> colorService;
        /// <summary>
        /// Color name for post body text, passed to colorService.GetColor by most SetData methods.
        /// </summary>
        const string postTextColor = "TextSocialMedia";
        /// <summary>
        /// Color name applied to links that SetUrlLinks creates.
        /// </summary>
        const string linkColor = "Blue";

        private readonly IUserDialogs userDialogs;
        private readonly ILocalize localizeServices;
        /// <summary>
        /// Controls inline video playback. OnClick asks it which row is playing, then stops the
        /// video or starts playback at a position.
        /// </summary>
        RecyclerViewOnScrollListener scrollListener;

        private readonly IDataManager dataManager;
        /// <summary>
        /// Captured when the header row is bound. The follow and play callbacks test it for null
        /// before acting, so they do nothing until a header has been bound.
        /// </summary>
        HeaderTimeLineViewHolder headerViewHolder;
        private readonly ISubscriptionManager subscriptionManager;
        /// <summary>
        /// Drives the position-to-index mapping used in ItemCount, OnCreateViewHolder,
        /// OnBindViewHolder and every click handler. With a header, adapter position 3 reads
        /// posts[2].
        /// </summary>
        bool existsFirstItemHeader = false;
        private readonly ISocialInteractionManager socialInteractionManager;
        ISessionManager sessionManager;
        /// <summary>
        /// Passed to the header holder when it is created; not read elsewhere in this adapter.
        /// </summary>
        private readonly bool randomPlay;
        /// <summary>
        /// Carousel of the most recently bound playlist post. OnViewPlayerTrackChanged scrolls it,
        /// and it is null until a playlist post has been bound.
        /// </summary>
        public RecyclerView PlayListRecyclerView { get; set; }
        /// <summary>
        /// Outer timeline list, used by OnClickLike to find the visible holder for an adapter
        /// position so its like icon can be refreshed.
        /// </summary>
        Android.Support.V7.Widget.RecyclerView recyclerView;
        

        /// <summary>
        /// Stores the collaborators and subscribes to the player's track-change event straight
        /// away. The shared player then holds a reference to this adapter and keeps calling it
        /// until SetEvents(false) runs.
        /// </summary>
        public TimeLineAdapter(Context context, List<PostBase> posts,
            RecyclerViewOnScrollListener scrollListener, IColorsServices<Color> timelineColorFactory,
            IUserDialogs userDialogs, ILocalize localizeServices, IDataManager dataManager,
            ISubscriptionManager subscriptionManager, bool existsFirstItemHeader,
            ISocialInteractionManager socialInteractionManager, ISessionManager sessionManager, bool randomPlay, RecyclerView recyclerView)
        {
            this.posts = posts;
            this.scrollListener = scrollListener;
            this.colorService = timelineColorFactory;
            this.userDialogs = userDialogs;
            this.localizeServices = localizeServices;
            this.dataManager = dataManager;
            this.subscriptionManager = subscriptionManager;
            this.existsFirstItemHeader = existsFirstItemHeader;
            this.socialInteractionManager = socialInteractionManager;
            this.sessionManager = sessionManager;
            this.recyclerView = recyclerView;
            this.randomPlay = randomPlay;
            // Each construction adds one handler. Without a matching SetEvents(false), old
            // adapters keep getting track changes.
            SetEvents(true);

        }

        /// <summary>
        /// C# events are multicast, so calling this with true twice adds the handler twice, and
        /// each track change then scrolls twice. Each true call needs exactly one false call.
        /// </summary>
        public void SetEvents(bool setEvents)
        {
            if (setEvents)
            {
                DroidApplication.viewPlayer.OnChangeTrack += OnViewPlayerTrackChanged;
            }
            else
            {
                DroidApplication.viewPlayer.OnChangeTrack -= OnViewPlayerTrackChanged;
            }
        }

        public void SetOnLoadMoreListener(IOnLoadMoreListener onLoadMoreListener)
        {
            this.onLoadMoreListener = onLoadMoreListener;
        }

        /// <summary>
        /// Only swaps the list reference. The RecyclerView keeps its old layout until the caller
        /// raises a Notify* call, and binding may index the new list with positions laid out for
        /// the old one.
        /// </summary>
        public void SetPosts(List<PostBase> posts)
        {
            this.posts = posts;
        }

        /// <summary>
        /// A null list gives zero rows even when a header is expected, so the header is not drawn
        /// until posts exist. With a header and three posts the count is 4; with an empty list and
        /// a header it is 1.
        /// </summary>
        public override int ItemCount
        {
            get
            {

                if (posts == null) return 0;

                if (existsFirstItemHeader)
                {
                    return posts.Count + 1;
                }
                else
                {
                    return posts.Count;
                }
            }
        }

        /// <summary>
        /// Fills a holder for an adapter position. Because view types equal positions, the holder
        /// normally comes from OnCreateViewHolder for the same position. Its class therefore
        /// reflects what posts held at that position when it was created.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (position == 0 && existsFirstItemHeader)
            {
                // Keeps the header holder for the follow and subscription callbacks, then
                // refreshes its follow, premium and social-network controls on every bind.
                headerViewHolder = holder as HeaderTimeLineViewHolder;
                
                headerViewHolder.SetFollowPremiumSubscribeButtons();

                headerViewHolder.SetSocialNetworksIcons();
            }
            else
            {
                // Converts the adapter position to a post index. With a header, position 1 binds
                // posts[0].
                int postPosition = existsFirstItemHeader ? position - 1 : position;

                // A null entry is the trailing spinner placeholder and is handled by the else
                // branch.
                if (posts[postPosition] != null)
                {
                    // The cast fails when this position was created while it held a null. The
                    // reused empty holder is hidden rather than filled, so the real post is not
                    // shown until a new holder is created.
                    var viewHolder = holder as TimeLineViewHolder;
                    if (viewHolder == null)
                    {
                        EmptyViewHolder emptyViewHolder = holder as EmptyViewHolder;
                        emptyViewHolder.ItemView.Visibility = Android.Views.ViewStates.Gone;
                        return;
                    }
                    // The post's kind selects which SetData method fills the generic
                    // TimeLineViewHolder.
                    var itemType = CheckItemType.CheckType(posts[postPosition]);
                    // Posts with a non-blank place name on the network type tested here get the
                    // drop layout, matching the same test in OnCreateViewHolder. They return
                    // early, so the share-button step below does not run for them.
                    if (!string.IsNullOrWhiteSpace(posts[postPosition].LocationData?.PlaceName) && posts[postPosition].SocialNetworkType == SocialNetworkType.Mivalor)
                    {
                        SetDataDropPost(viewHolder, posts[postPosition]);
                        return;
                    }
                    else
                    {
                        // Several cases cast with 'as'. If a post's runtime type differs from what
                        // CheckItemType reports, the setter receives null. Kinds not listed leave
                        // the inflated view unfilled.
                        switch (itemType)
                        {
                            case Bellalix.Models.Views.TypePostTimeLine.ImageText: //Image+Text
                                SetDataImagePost(viewHolder, posts[postPosition]);
                                break;
                            case Bellalix.Models.Views.TypePostTimeLine.ImageSquare:
                                SetDataImageSquare(viewHolder, posts[postPosition]);
                                break;
                            case Bellalix.Models.Views.TypePostTimeLine.ImageVertical:
                                SetDataImageVertical(viewHolder, posts[postPosition]);
                                break;
                            case Bellalix.Models.Views.TypePostTimeLine.ImageHorizontal:
                                SetDataImageHorizontal(viewHolder, posts[postPosition]);
                                break;
                            case Bellalix.Models.Views.TypePostTimeLine.TextOnly: // Text ONLY
                                SetDataTextPost(viewHolder, posts[postPosition]);
                                break;
                            case Bellalix.Models.Views.TypePostTimeLine.VideoText: // Text + Video
                                SetDataVideoPost(viewHolder, posts[postPosition]);
                                break;
                            case Bellalix.Models.Views.TypePostTimeLine.Youtube: // Only Youtube Videos
                                SetDataYoutubeVideoPost(viewHolder, posts[postPosition]);
                                break;
                            case Bellalix.Models.Views.TypePostTimeLine.Rss:
                                SetDataRssPost(viewHolder, posts[postPosition] as RssPost);
                                break;
                            case Bellalix.Models.Views.TypePostTimeLine.Multinetwork:
                                SetDataMultinetworkPost(viewHolder, posts[postPosition] as MultiNetworkPost);
                                break;
                            case Bellalix.Models.Views.TypePostTimeLine.Top:
                                SetDataTopPost(viewHolder, posts[postPosition] as TopPost);
                                break;
                            case Bellalix.Models.Views.TypePostTimeLine.Podcast:
                                SetDataPodcastPost(viewHolder, posts[postPosition] as PodcastPost);
                                break;
                            case Bellalix.Models.Views.TypePostTimeLine.Playlist:
                                SetDataPlaylistPost(viewHolder, posts[postPosition] as PlaylistPost);
                                break;
                            case Bellalix.Models.Views.TypePostTimeLine.AudioPost:
                                SetDataAudioPost(viewHolder, posts[postPosition] as AudioPost);
                                break;
                            
                        }
                    }


                    // The share button is hidden on every bound post whose layout has one.
                    if (viewHolder.ShareButton != null)
                    {
                        viewHolder.ShareButton.Visibility = Android.Views.ViewStates.Gone;
                    }


                    if (posts[postPosition].IsBlocked)
                    {
                        viewHolder.PremiumBlockerView.Visibility = Android.Views.ViewStates.Gone;
                        viewHolder.PremiumBlockerView.Focusable = false;
                        viewHolder.PremiumBlockerView.Clickable = false;
                    }
                    else
                    {
                        viewHolder.PremiumBlockerView.Visibility = Android.Views.ViewStates.Gone;
                        viewHolder.PremiumBlockerView.Focusable = false;
                        viewHolder.PremiumBlockerView.Clickable = false;
                    }
                }
                else
                {
                    // Shows the spinner row for a null placeholder entry.
                    EmptyViewHolder emptyViewHolder = holder as EmptyViewHolder;
                    emptyViewHolder.ItemView.Visibility = Android.Views.ViewStates.Visible;
                }
            }
        }

        /// <summary>
        /// The int parameter is the view type, which GetItemViewType makes equal to the adapter
        /// position. The layout is therefore chosen from the post at this position when the holder
        /// is created.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int position)
        {
            var context = parent.Context;

            // Position 0 with a header always builds the header holder, whatever posts contains.
            if (position == 0 && existsFirstItemHeader)
            {
                View headerView;

                // Profile channels use a different header layout. Both are wrapped by the same
                // HeaderTimeLineViewHolder.
                if (DroidApplication.CurrentChannel.IsProfileChannel)
                {
                    headerView = LayoutInflater.From(context).Inflate(Resource.Layout.TimeLineMyChannelHeader, parent, false);
                }
                else
                {
                    headerView = LayoutInflater.From(context).Inflate(Resource.Layout.TimeLineHeaderNew, parent, false);
                }

                // The header holder gets the adapter's follow and play callbacks, so header button
                // taps route back into OnFollowButtonPressed and OnPlayButtonPressed.
                return new HeaderTimeLineViewHolder(headerView, context, OnFollowButtonPressed, OnPlayButtonPressed, localizeServices, dataManager, sessionManager, randomPlay);
            }
            else
            {
                // Same header offset as in OnBindViewHolder. Example: header present, type 4, so
                // posts[3] decides the layout.
                int postPosition = existsFirstItemHeader ? position - 1 : position;
                // An empty list or a null entry falls through to the empty end-item layout used
                // for the spinner.
                if (posts.Count > 0 && posts[postPosition] != null)
                {
                    // This inflation is always replaced by one of the two branches below, which
                    // pick the real layout.
                    View timeLineView = LayoutInflater.From(context).Inflate(Resource.Layout.TimeLineItemImageRectangleWithText, parent, false);
                    var itemType = CheckItemType.CheckType(posts[postPosition]);
                    if (!string.IsNullOrWhiteSpace(posts[postPosition].LocationData?.PlaceName) && posts[postPosition].SocialNetworkType == SocialNetworkType.Mivalor)
                    {
                        // Drop posts use the fixed drop layout. The condition must stay identical
                        // to the one in OnBindViewHolder, or a holder would be filled by the wrong
                        // setter.
                        timeLineView = LayoutInflater.From(context).Inflate(Resource.Layout.TimeLineItemDrop, parent, false);
                    }
                    else
                    {
                        // The view generator resolved from the XLabs IoC container builds a layout
                        // suited to this post's kind.
                        timeLineView = Resolver.Resolve<ITimeLineViewGenerator>().GenerateView(posts[postPosition], parent);
                    }




                    // Layouts differ per kind, so some of these ids are absent and FindViewById
                    // returns null for them. Setters that may meet such layouts check for null
                    // (ImageView, SocialMediaButton, ColorLayout, LikeImageView) before use.
                    var headerLayout = (PercentRelativeLayout)timeLineView.FindViewById(Resource.Id.headerLayout);
                    var relativeLayoutImageView = (PercentRelativeLayout)timeLineView.FindViewById(Resource.Id.relativeLayoutImageView);
                    var idNumberTextview = (TextView)timeLineView.FindViewById(Resource.Id.idNumberTextview);
                    var facebookIcon = (ImageView)timeLineView.FindViewById(Resource.Id.facebookIcon);
                    var instagramIcon = (ImageView)timeLineView.FindViewById(Resource.Id.instagramIcon);
                    var MivalorIcon = (ImageView)timeLineView.FindViewById(Resource.Id.mivalorIcon);
                    var twitterIcon = (ImageView)timeLineView.FindViewById(Resource.Id.twitterIcon);
                    var youtubeIcon = (ImageView)timeLineView.FindViewById(Resource.Id.youtubeIcon);
                    var imageView = (ImageView)timeLineView.FindViewById(Resource.Id.imageView);
                    var shareButton = (ImageView)timeLineView.FindViewById(Resource.Id.shareButton);

                    var socialMeditaButton = (ImageView)timeLineView.FindViewById(Resource.Id.socialMediaButton);
                    var frameYoutube = (FrameLayout)timeLineView.FindViewById(Resource.Id.frameYoutube);
                    var videoViewBackground = (View)timeLineView.FindViewById(Resource.Id.videoViewBackground);
                    var videoView = (TextureView)timeLineView.FindViewById(Resource.Id.videoView);
                    var ll_mask = (LinearLayout)timeLineView.FindViewById(Resource.Id.ll_mask);
                    var channelTitle = (TextView)timeLineView.FindViewById(Resource.Id.channelTitle);
                    var itemTitle = (TextView)timeLineView.FindViewById(Resource.Id.itemTitle);
                    var channelDescription = (TextView)timeLineView.FindViewById(Resource.Id.channelDescription);
                    var itemDescription = (TextView)timeLineView.FindViewById(Resource.Id.itemDescription);
                    var parentRel = (RelativeLayout)timeLineView.FindViewById(Resource.Id.parentRel);
                    var progressBar = (ProgressBar)timeLineView.FindViewById(Resource.Id.progressBar);
                    var premiumBlockerView = (LinearLayout)timeLineView.FindViewById(Resource.Id.premiumBlockerView);
                    var colorLayout = (View)timeLineView.FindViewById(Resource.Id.colorLayout);
                    var postHeaderLayout = (RelativeLayout)timeLineView.FindViewById(Resource.Id.postHeaderLayout);
                    var location = (TextView)timeLineView.FindViewById(Resource.Id.location);
                    var viewListIcon = (ImageView)timeLineView.FindViewById(Resource.Id.viewListIcon);
                    // Carousel kinds (Multinetwork, Top, Podcast, Playlist) keep their title and
                    // time in titleTextview and timeTextview. Other kinds use textView and
                    // timePost, but both land in the same holder slots.
                    var textView = (itemType == TypePostTimeLine.Multinetwork || itemType == TypePostTimeLine.Top || itemType == TypePostTimeLine.Podcast || itemType == TypePostTimeLine.Playlist) ? (TextView)timeLineView.FindViewById(Resource.Id.titleTextview) : (TextView)timeLineView.FindViewById(Resource.Id.textView);
                    var timePost = (itemType == TypePostTimeLine.Multinetwork || itemType == TypePostTimeLine.Top || itemType == TypePostTimeLine.Podcast || itemType == TypePostTimeLine.Playlist) ? (TextView)timeLineView.FindViewById(Resource.Id.timeTextview) : (TextView)timeLineView.FindViewById(Resource.Id.timePost);
                    var likeTextView =   (TextView)timeLineView.FindViewById(Resource.Id.like_textview_id);
                    var likeViewImage = (ImageView)timeLineView.FindViewById(Resource.Id.like_imageview_id);
                    var likeIconImageView = (ImageView)timeLineView.FindViewById(Resource.Id.like_icon_imageview_id);


                    // The holder receives the adapter's callbacks (OnClick, OnHeaderItemClick,
                    // OnClickLike, OnClickText). They receive adapter positions and map them back
                    // to post indexes themselves.
                    TimeLineViewHolder viewHolderItem = new TimeLineViewHolder(timeLineView, context, imageView, textView, shareButton, socialMeditaButton, timePost, frameYoutube, videoView, videoViewBackground, ll_mask, channelTitle, channelDescription, itemTitle, itemDescription, parentRel, headerLayout, idNumberTextview, facebookIcon, instagramIcon, MivalorIcon, twitterIcon, youtubeIcon, progressBar, OnClick, premiumBlockerView, colorLayout, postHeaderLayout, location, viewListIcon, OnHeaderItemClick, likeTextView, likeViewImage, OnClickLike, likeIconImageView, relativeLayoutImageView, OnClickText);
                    (timeLineView.LayoutParameters as ViewGroup.MarginLayoutParams).BottomMargin = context.Resources.GetDimensionPixelSize(Resource.Dimension.timelinePostSpacing);
                    (timeLineView.LayoutParameters as ViewGroup.MarginLayoutParams).TopMargin = context.Resources.GetDimensionPixelSize(Resource.Dimension.timelinePostSpacing);

                    return viewHolderItem;
                }
                else
                {
                    // Placeholder row for null or missing posts. OnBindViewHolder toggles its
                    // visibility.
                    View emptyView = LayoutInflater.From(context).Inflate(Resource.Layout.SearchEmptyEndItem, parent, false);
                    EmptyViewHolder emptyViewHolder = new EmptyViewHolder(emptyView);
                    return emptyViewHolder;
                }
            }
        }

        /// <summary>
        /// The exact type check means subclasses of TimeLineViewHolder skip this cleanup.
        /// </summary>
        public override void OnViewRecycled(Java.Lang.Object holder)
        {
            if (holder.GetType() == typeof(TimeLineViewHolder))
            {
                if (((TimeLineViewHolder)holder).ImageView != null)
                {
                    // Clearing Glide cancels any pending load for this ImageView, so a slow image
                    // for the previous post cannot appear after the view is reused. The bitmap is
                    // then blanked.
                    Glide.Clear(((TimeLineViewHolder)holder).ImageView);
                    ((TimeLineViewHolder)holder).ImageView.SetImageBitmap(null);
                }


                // Detaches the nested carousel adapter from multi-item posts. The next bind of a
                // carousel post attaches a fresh MultinetworkAdapter through InitRecyclerView.
                if (((TimeLineViewHolder)holder).ItemView.FindViewById<RecyclerView>(Resource.Id.recyclerView) != null &&
                    ((TimeLineViewHolder)holder).ItemView.FindViewById<RecyclerView>(Resource.Id.recyclerView).GetAdapter() != null)
                {
                    ((TimeLineViewHolder)holder).ItemView.FindViewById<RecyclerView>(Resource.Id.recyclerView).SetAdapter(null);
                }
            }
            base.OnViewRecycled(holder);
        }

        /// <summary>
        /// Every position gets its own view type. RecyclerView only reuses a holder for the same
        /// position, and the "viewType" argument of OnCreateViewHolder can serve as a position.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            return position;
        }

        /// <summary>
        /// Ids equal positions, so inserting or removing a post changes the id of every row after
        /// it.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Appends one null placeholder to show a loading row. It does nothing on an empty list or
        /// when the last entry is already null, so repeated calls add at most one spinner.
        /// </summary>
        public void AddSpinnerAtEnd()
        {
            if (posts.Count > 0 && posts[posts.Count - 1] != null)
            {
                posts.Add(null); //Spinner
                NotifyItemInserted(posts.Count - 1);
            }
        }

        /// <summary>
        /// Removes the trailing null placeholder if there is one. Lists that do not end in null are
        /// left alone.
        /// </summary>
        public void RemoveSpinnerAtEnd()
        {
            if (posts?.Count > 0)
            {
                int lastPosition = posts.Count - 1;
                if (posts[lastPosition] == null)
                {
                    posts.RemoveAt(lastPosition);
                    NotifyItemRangeChanged(lastPosition + 1, ItemCount);
                }
            }
        }

        /// <summary>
        /// The tapped view's Tag must hold the adapter position as an int. It is forwarded to the
        /// int overload, which applies the header offset.
        /// </summary>
        public void OnClickLike(View v)
        {
            OnClickLike((int)v.Tag);
        }

        /// <summary>
        /// Handles a tap on a post body, taking an adapter position. Example: with a header, a tap
        /// at position 2 acts on posts[1].
        /// </summary>
        void OnClick(int position)
        {
            var realPosition = existsFirstItemHeader ? position - 1 : position;
            var itemType = (int)CheckItemType.CheckType(posts[realPosition]);

            // A playlist post on a channel the premium manager denies access to shows the
            // DifferentTier alert and stops when the phone number is confirmed. When it is not
            // confirmed, the phone-number entry screen is added on the UI thread.
            if (!Resolver.Resolve<IPremiumManager>().CheckIfIHaveAccess(Resolver.Resolve<IDataManager>().CurrentChannel) && posts[realPosition].GetType() == typeof(PlaylistPost) && Session.PhoneNumberConfirmed == true)
            {
                userDialogs.Alert(localizeServices.GetString("DifferentTier"), null, null);
                return;
            }
            else if (!Resolver.Resolve<IPremiumManager>().CheckIfIHaveAccess(Resolver.Resolve<IDataManager>().CurrentChannel) && posts[realPosition].GetType() == typeof(PlaylistPost) && Session.PhoneNumberConfirmed == false)
            {
                DroidApplication.currentActivity.RunOnUiThread(() =>
                {
                    var enterPhoneNumberViewController = Resolver.Resolve<IEnterPhoneNumberViewController>();
                    ((FragmentActivity)DroidApplication.currentActivity)
                    .SupportFragmentManager
                    .BeginTransaction()
                    .AddToBackStack(null)
                    .Add(Resource.Id.MainPageDroid, enterPhoneNumberViewController as Android.Support.V4.App.Fragment)
                    .CommitAllowingStateLoss();
                });
            }


            // For videos, a second tap on the row already playing inline stops it and opens the
            // post full screen. Any other video row starts inline playback.
            if (itemType == (int)TypePostTimeLine.VideoText)
            {
                if (scrollListener.ItemPositionPlaying() == realPosition)
                {
                    scrollListener.StopVideo();

                    IFullScreenViewController fullScreenViewController = Resolver.Resolve<IFullScreenViewController>(); ;
                    fullScreenViewController.Load(posts[realPosition], itemType);
                    DroidApplication.OpenFragmentFullPost(fullScreenViewController as Android.Support.V4.App.Fragment);
                }
                else
                {
                    // The music player is dismissed first if needed, so audio and inline video do
                    // not overlap.
                    DroidApplication.viewPlayer.CheckStatusAndDismissPlayerIfNeeded();

                    if (!Resolver.Resolve<INetworkChecker>().IsOfflineMode())
                    {
                        // The scroll listener gets the post index plus the header flag so it can
                        // work out the adapter position of the row to play.
                        scrollListener.PlayVideo(realPosition, existsFirstItemHeader);
                    }
                    else
                    {
                        // In offline mode no playback starts; the NoNetwork alert is shown
                        // instead.
                        userDialogs.Alert(localizeServices.GetString("NoNetwork"), null, null);
                    }
                }
            }
            else if (itemType == (int)TypePostTimeLine.Youtube)
            {
                // YouTube posts always open full screen. The music player view is hidden and any
                // inline video stopped first.
                DroidApplication.viewPlayer.CheckStatusAndDismissPlayerIfNeeded();

                DroidApplication.currentActivity.FindViewById(Resource.Id.viewPlayerMusic).Visibility = ViewStates.Gone;

                scrollListener.StopVideo();
                IFullScreenViewController fullScreenViewController = Resolver.Resolve<IFullScreenViewController>();
                fullScreenViewController.Load(posts[realPosition], itemType);
                DroidApplication.OpenFragmentFullPost(fullScreenViewController as Android.Support.V4.App.Fragment);

            }
            else
            {
                // Every other kind is handed to the full-post loader resolved from IoC.
                Resolver.Resolve<IFullPostLoader>().LoadFullPost(posts[realPosition]);
            }
        }

        /// <summary>
        /// Text taps always open the full-screen controller, whatever the post kind, with the kind
        /// passed as an int.
        /// </summary>
        void OnClickText(int position)
        {
            var realPosition = existsFirstItemHeader ? position - 1 : position;
            var itemType = (int)CheckItemType.CheckType(posts[realPosition]);

            IFullScreenViewController fullScreenViewController = Resolver.Resolve<IFullScreenViewController>();
            fullScreenViewController.Load(posts[realPosition], itemType);
            DroidApplication.OpenFragmentFullPost(fullScreenViewController as Android.Support.V4.App.Fragment);
        }

        /// <summary>
        /// Handles taps on a carousel post's header. Playlist and podcast posts open the music
        /// list; other posts open the group story view.
        /// </summary>
        void OnHeaderItemClick(int position)
        {
            var realPosition = existsFirstItemHeader ? position - 1 : position;

            if (realPosition >= 0 && (posts != null && posts.Count > 0) && posts[realPosition].GetType() == typeof(PlaylistPost) || posts[realPosition].GetType() == typeof(PodcastPost))
            {
                IMusicListViewController musicListViewController = Resolver.Resolve<IMusicListViewController>();
                // The post is cast to MultiNetworkPostBase for both controllers. A post of another
                // type throws InvalidCastException here.
                musicListViewController?.Load((MultiNetworkPostBase)posts[realPosition]);
                Android.Support.V4.App.Fragment fragment = musicListViewController as Android.Support.V4.App.Fragment;

                if (musicListViewController != null)
                {
                    // Target fragment and request code let the music list report back to
                    // TargetFragment. The custom animations slide the new fragment in from the
                    // right and reverse on back.
                    fragment.SetTargetFragment(TargetFragment, TimeLineViewController.REQUEST_MUSIC_LIST);
                    ((FragmentActivity)DroidApplication.currentActivity)
                            .SupportFragmentManager
                            .BeginTransaction()
                            .SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left, 
                                Resource.Animation.slid_in_left, Resource.Animation.slide_out_right)
                            .AddToBackStack(null)
                            .Add(Resource.Id.fullpostFrame, fragment)
                            .CommitAllowingStateLoss();
                }
            }
            else
            {
                IGroupStoryViewController groupStoryViewController = Resolver.Resolve<IGroupStoryViewController>();
                // The group story path reads posts[realPosition] as a MultiNetworkPostBase. The
                // explicit cast throws for any post that is not one.
                if (realPosition >= 0 && (posts != null && posts.Count > 0) && groupStoryViewController != null)
                {
                    MultiNetworkPostBase storyDescriptor = (MultiNetworkPostBase)posts[realPosition];
                    groupStoryViewController.Load(storyDescriptor);
                    Android.Support.V4.App.Fragment fragment = groupStoryViewController as Android.Support.V4.App.Fragment;

                    if (groupStoryViewController != null)
                    {
                        fragment.SetTargetFragment(TargetFragment, TimeLineViewController.REQUEST_GROUP_LIST);
                        ((FragmentActivity)DroidApplication.currentActivity)
                                .SupportFragmentManager
                                .BeginTransaction()
                                .SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left,
                                    Resource.Animation.slid_in_left, Resource.Animation.slide_out_right)
                                .AddToBackStack(null)
                                .Add(Resource.Id.fullpostFrame, fragment)
                                .CommitAllowingStateLoss();
                    }
                }
            }
        }

        /// <summary>
        /// Fills the drop layout: time, body text with links, channel background color, image for
        /// image posts, place name and network icon.
        /// </summary>
        void SetDataDropPost(TimeLineViewHolder viewHolder, PostBase myPost)
        {
            SetTime(viewHolder, myPost);
            TypefaceStyle textStyle = TypefaceStyle.Normal;

            viewHolder.PostInfo.SetTypeface(Mivalor.Droid.Factory.Fonts.Get(Mivalor.Factory.FontType.Medium), textStyle);
            viewHolder.PostInfo.Text = myPost.TextData;
            viewHolder.PostInfo.SetTextColor(colorService.GetColor(postTextColor));

            // Links are added after Text is set because Linkify scans the text the view currently
            // holds. The same order holds in every SetData method.
            SetUrlLinks(viewHolder.PostInfo);

            SetBackgroundPostColor(viewHolder, DroidApplication.CurrentChannel.Color);

            if (myPost.GetType() == typeof(ImagePost))
            {
                // FirstOrDefault on an empty Images list yields null, and reading Url then throws,
                // so image drop posts need at least one image.
                viewHolder.LoadImageUrl(((ImagePost)myPost).Images.FirstOrDefault().Url, ResolutionType.ImageRectangleWithText);
            }
            else if (myPost.GetType() == typeof(ImagePost) && ((VideoPostBase)myPost).ImageData != null)
            {
                viewHolder.LoadImageUrl(((VideoPostBase)myPost).ImageData.Url, ResolutionType.VideoPost);
            }

            // LocationData is dereferenced without a check. Only posts that passed the place-name
            // test in OnBindViewHolder reach here.
            viewHolder.Location.Text = myPost.LocationData.PlaceName;

            SetIconSocialMedia(viewHolder, myPost);
        }

        /// <summary>
        /// Fills an image-with-text post. The text block uses the channel color as background, and
        /// the first image loads at ImageRectangle resolution.
        /// </summary>
        void SetDataImagePost(TimeLineViewHolder viewHolder, PostBase myPost)
        {
            SetTime(viewHolder, myPost);

            TypefaceStyle textStyle = TypefaceStyle.Normal;
            viewHolder.PostInfo.SetTypeface(Mivalor.Droid.Factory.Fonts.Get(Mivalor.Factory.FontType.Medium), textStyle);
            viewHolder.PostInfo.Text = (myPost as ImagePost).TextData;
            viewHolder.PostInfo.SetTextColor(colorService.GetColor(postTextColor));

            SetUrlLinks(viewHolder.PostInfo);

            SetBackgroundPostColor(viewHolder, DroidApplication.CurrentChannel.Color);

            SetImageAndTextLikes(viewHolder, myPost);
            // Images[0] throws ArgumentOutOfRangeException on an empty list, so this kind needs at
            // least one image.
            string resolution = (myPost as ImagePost).Images[0].Url;
            viewHolder.LoadImageUrl(resolution, ResolutionType.ImageRectangle);
            SetIconSocialMedia(viewHolder, myPost);
            // Raises the post header above the image so it is drawn on top within their shared
            // parent.
            viewHolder.PostHeaderLayout.BringToFront();
        }

        /// <summary>
        /// Image-only square layout: time, likes, first image and network icon, with no body text.
        /// </summary>
        void SetDataImageSquare(TimeLineViewHolder viewHolder, PostBase myPost)
        {
            SetTime(viewHolder, myPost);
            SetImageAndTextLikes(viewHolder, myPost);
            viewHolder.LoadImageUrl((myPost as ImagePost).Images.FirstOrDefault().Url, ResolutionType.ImageRectangle);
            SetIconSocialMedia(viewHolder, myPost);
        }

        /// <summary>
        /// Vertical layouts may lack the image view or the network icon, so both are null-checked
        /// before use.
        /// </summary>
        void SetDataImageVertical(TimeLineViewHolder viewHolder, PostBase myPost)
        {
            SetTime(viewHolder, myPost);
            SetImageAndTextLikes(viewHolder, myPost);
            if (viewHolder.ImageView != null)
            {
                viewHolder.LoadImageUrl((myPost as ImagePost).Images.FirstOrDefault().Url, ResolutionType.ImageRectangle);
            }
            if (viewHolder.SocialMediaButton != null)
            {
                SetIconSocialMedia(viewHolder, myPost);
            }
        }

        /// <summary>
        /// Same steps as the square layout. Only the layout generated for the kind differs.
        /// </summary>
        void SetDataImageHorizontal(TimeLineViewHolder viewHolder, PostBase myPost)
        {
            SetTime(viewHolder, myPost);
            SetImageAndTextLikes(viewHolder, myPost);
            viewHolder.LoadImageUrl((myPost as ImagePost).Images.FirstOrDefault().Url, ResolutionType.ImageRectangle);
            SetIconSocialMedia(viewHolder, myPost);
        }

        /// <summary>
        /// Text-only post. Body text, links, likes, the channel background color and the network
        /// icon are its whole content.
        /// </summary>
        void SetDataTextPost(TimeLineViewHolder viewHolder, PostBase myPost)
        {
            SetTime(viewHolder, myPost);

            TypefaceStyle textStyle = TypefaceStyle.Normal;

            viewHolder.PostInfo.SetTypeface(Mivalor.Droid.Factory.Fonts.Get(Mivalor.Factory.FontType.Medium), textStyle);
            viewHolder.PostInfo.SetTextColor(colorService.GetColor(postTextColor));
            viewHolder.PostInfo.Text = myPost.TextData;

            SetUrlLinks(viewHolder.PostInfo);

            SetImageAndTextLikes(viewHolder, myPost);

            SetBackgroundPostColor(viewHolder, DroidApplication.CurrentChannel.Color);
            SetIconSocialMedia(viewHolder, myPost);
        }

        /// <summary>
        /// Fills an RSS post from its Channel and Item. The channel description view is filled but
        /// then hidden, and ColorLayout is used without a null check, so RSS layouts must contain
        /// it.
        /// </summary>
        void SetDataRssPost(TimeLineViewHolder viewHolder, RssPost rssPost)
        {
            TypefaceStyle textStyle = TypefaceStyle.Normal;

            SetTime(viewHolder, rssPost);

            viewHolder.ChannelTitle.Text = rssPost.Channel.Description;
            viewHolder.ChannelTitle.SetTypeface(Mivalor.Droid.Factory.Fonts.Get(Mivalor.Factory.FontType.Regular), textStyle);
            viewHolder.ChannelTitle.SetTextColor(colorService.GetColor(postTextColor));

            viewHolder.ChannelDescription.Text = rssPost.Channel.Description;
            viewHolder.ChannelDescription.SetTypeface(Mivalor.Droid.Factory.Fonts.Get(Mivalor.Factory.FontType.Medium), textStyle);
            viewHolder.ChannelDescription.SetTextColor(colorService.GetColor(postTextColor));
            viewHolder.ChannelDescription.Visibility = ViewStates.Gone;

            viewHolder.ItemTitle.Text = rssPost.Item.Title;
            viewHolder.ItemTitle.SetTypeface(Mivalor.Droid.Factory.Fonts.Get(Mivalor.Factory.FontType.Regular), textStyle);
            viewHolder.ItemTitle.SetTextColor(colorService.GetColor(postTextColor));

            viewHolder.ItemDescription.Text = rssPost.Item.Description;
            viewHolder.ItemDescription.SetTypeface(Mivalor.Droid.Factory.Fonts.Get(Mivalor.Factory.FontType.Medium), textStyle);
            viewHolder.ItemDescription.SetTextColor(colorService.GetColor(postTextColor));

            SetImageAndTextLikes(viewHolder, rssPost);

            viewHolder.ColorLayout.SetBackgroundColor(colorService.GetColor(DroidApplication.CurrentChannel.Color));
        }

        /// <summary>
        /// Binds a video post in its idle state. The inline video surface and its background are
        /// hidden and only the thumbnail shows; the scroll listener reveals the video when playback
        /// starts.
        /// </summary>
        void SetDataVideoPost(TimeLineViewHolder viewHolder, PostBase myPost)
        {
            SetTime(viewHolder, myPost);

            TypefaceStyle textStyle = TypefaceStyle.Normal;
            viewHolder.PostInfo.SetTypeface(Mivalor.Droid.Factory.Fonts.Get(Mivalor.Factory.FontType.Medium), textStyle);
            viewHolder.PostInfo.SetTextColor(colorService.GetColor(postTextColor));
            viewHolder.PostInfo.Text = myPost.TextData;

            SetUrlLinks(viewHolder.PostInfo);
            viewHolder.PostInfo.Visibility = ViewStates.Visible;
            viewHolder.VideoView.Visibility = ViewStates.Gone;
            viewHolder.VideoViewBackground.Visibility = ViewStates.Gone;


            SetBackgroundPostColor(viewHolder, DroidApplication.CurrentChannel.Color);

            // Thumbnail loading is skipped when the video has no ImageData, leaving the image view
            // as recycling left it.
            if (((VideoPostBase)myPost).ImageData != null)
            {
                viewHolder.LoadImageUrl(((VideoPostBase)myPost).ImageData.Url, ResolutionType.VideoPost);
            }

            SetImageAndTextLikes(viewHolder, myPost);
            SetIconSocialMedia(viewHolder, myPost);
            // Runs last so the holder sees the text and visibility set above.
            viewHolder.CheckVideoPostInfo();
        }

        /// <summary>
        /// Binds a carousel of child posts. A new MultinetworkAdapter is built on every bind and
        /// shows one centered item at a time.
        /// </summary>
        void SetDataMultinetworkPost(TimeLineViewHolder viewHolder, PostBase myPost)
        {
            MultiNetworkPost multinetworkPost = myPost as MultiNetworkPost;

            RecyclerView recyclerView = viewHolder.ItemView.FindViewById<RecyclerView>(Resource.Id.recyclerView);

            MultinetworkAdapter adapter = new MultinetworkAdapter(multinetworkPost, recyclerView);

            InitRecyclerView(recyclerView, new CarouselLayoutManager(0, false), adapter, viewHolder, myPost);

            SetTime(viewHolder, myPost);

            TypefaceStyle textStyle = TypefaceStyle.Normal;
            viewHolder.PostInfo.SetTypeface(Mivalor.Droid.Factory.Fonts.Get(Mivalor.Factory.FontType.Medium), textStyle);
            viewHolder.PostInfo.SetTextColor(colorService.GetColor(myPost.TextColor));
            viewHolder.PostInfo.Text = myPost.TextData;
            SetUrlLinks(viewHolder.PostInfo);

            viewHolder.HeaderLayout.SetBackgroundColor(colorService.GetColor(DroidApplication.CurrentChannel.Color));

            // The counter starts at the first child. Example: four children show "1/4", and an
            // empty list shows "0/0". The selection listener added in InitRecyclerView updates it
            // as the user swipes.
            if (multinetworkPost.Posts.Count > 0)
            {
                viewHolder.IdNumberTextview.Text = "1/" + multinetworkPost.Posts.Count;
            }
            else
            {
                viewHolder.IdNumberTextview.Text = "0/" + 0;
            }

            SetImageAndTextLikes(viewHolder, myPost);

            // Shows an icon for each network in SocialNetworkTypes and marks only the first one in
            // list order as selected. Example: Twitter then Instagram shows both, with Twitter
            // selected.
            bool isFirstSocialNetwork = true;
            foreach (SocialNetworkType socialNetworkType in ((MultiNetworkPost)myPost).SocialNetworkTypes)
            {
                switch (socialNetworkType)
                {
                    case SocialNetworkType.Facebook:
                        viewHolder.FacebookIcon.Visibility = ViewStates.Visible;
                        if (isFirstSocialNetwork)
                        {
                            viewHolder.FacebookIcon.Selected = true;
                            isFirstSocialNetwork = false;
                        }
                        break;
                    case SocialNetworkType.Instagram:
                        viewHolder.InstagramIcon.Visibility = ViewStates.Visible;
                        if (isFirstSocialNetwork)
                        {
                            viewHolder.InstagramIcon.Selected = true;
                            isFirstSocialNetwork = false;
                        }
                        break;
                    case SocialNetworkType.Mivalor:
                        viewHolder.MivalorIcon.Visibility = ViewStates.Visible;
                        if (isFirstSocialNetwork)
                        {
                            viewHolder.MivalorIcon.Selected = true;
                            isFirstSocialNetwork = false;
                        }
                        break;
                    case SocialNetworkType.Twitter:
                        viewHolder.TwitterIcon.Visibility = ViewStates.Visible;
                        if (isFirstSocialNetwork)
                        {
                            viewHolder.TwitterIcon.Selected = true;
                            isFirstSocialNetwork = false;
                        }
                        break;
                    case SocialNetworkType.Youtube:
                        viewHolder.YoutubeIcon.Visibility = ViewStates.Visible;
                        if (isFirstSocialNetwork)
                        {
                            viewHolder.YoutubeIcon.Selected = true;
                            isFirstSocialNetwork = false;
                        }
                        break;
                }
            }

        }

        /// <summary>
        /// Same carousel setup as multi-network posts, but the header text is the post's Title and
        /// no likes or network icons are set.
        /// </summary>
        void SetDataTopPost(TimeLineViewHolder viewHolder, PostBase myPost)
        {
            TopPost topPost = myPost as TopPost;

            RecyclerView recyclerView = viewHolder.ItemView.FindViewById<RecyclerView>(Resource.Id.recyclerView);

            MultinetworkAdapter adapter = new MultinetworkAdapter(topPost, recyclerView);

            InitRecyclerView(recyclerView, new CarouselLayoutManager(0, false), adapter, viewHolder, myPost);

            SetTime(viewHolder, myPost);

            TypefaceStyle textStyle = TypefaceStyle.Normal;
            viewHolder.PostInfo.SetTypeface(Mivalor.Droid.Factory.Fonts.Get(Mivalor.Factory.FontType.Medium), textStyle);
            viewHolder.PostInfo.SetTextColor(colorService.GetColor(myPost.TextColor));
            viewHolder.PostInfo.Text = topPost.Title;
            SetUrlLinks(viewHolder.PostInfo);

            viewHolder.HeaderLayout.SetBackgroundColor(colorService.GetColor(DroidApplication.CurrentChannel.Color));

            if (topPost.Posts.Count > 0)
            {
                viewHolder.IdNumberTextview.Text = "1/" + topPost.Posts.Count;
            }
            else
            {
                viewHolder.IdNumberTextview.Text = "0/" + 0;
            }
        }

        /// <summary>
        /// Podcast carousel. The time comes from the first child post and is left unset when there
        /// are none; the header text is the playlist name.
        /// </summary>
        void SetDataPodcastPost(TimeLineViewHolder viewHolder, PostBase myPost)
        {
            PodcastPost podcastPost = myPost as PodcastPost;

            RecyclerView recyclerView = viewHolder.ItemView.FindViewById<RecyclerView>(Resource.Id.recyclerView);

            MultinetworkAdapter adapter = new MultinetworkAdapter(podcastPost, recyclerView);

            InitRecyclerView(recyclerView, new CarouselLayoutManager(0, false), adapter, viewHolder, myPost);

            if (podcastPost.Posts.Count > 0)
            {
                SetTime(viewHolder, podcastPost.Posts[0]);
            }

            TypefaceStyle textStyle = TypefaceStyle.Normal;

            viewHolder.PostInfo.SetTypeface(Mivalor.Droid.Factory.Fonts.Get(Mivalor.Factory.FontType.Medium), textStyle);
            viewHolder.PostInfo.SetTextColor(colorService.GetColor(myPost.TextColor));
            viewHolder.PostInfo.Text = ((PodcastPost)myPost).Playlist.name;
            SetUrlLinks(viewHolder.PostInfo);

            viewHolder.HeaderLayout.SetBackgroundColor(colorService.GetColor(DroidApplication.CurrentChannel.Color));

            if (podcastPost.Posts.Count > 0)
            {
                viewHolder.IdNumberTextview.Text = "1/" + podcastPost.Posts.Count;
            }
            else
            {
                viewHolder.IdNumberTextview.Text = "0/" + 0;
            }

            SetImageAndTextLikes(viewHolder, myPost);

            // The list icon tells the user the header opens the track list through
            // OnHeaderItemClick.
            viewHolder.ViewListIcon.Visibility = ViewStates.Visible;

            // If the player is on this podcast's list, the carousel scrolls to the saved track
            // index.
            MoveToPlayedTrack(recyclerView, Convert.ToInt64(podcastPost.MusicId), TypePostTimeLine.Podcast);
        }

        /// <summary>
        /// Playlist carousel. Its RecyclerView is stored in PlayListRecyclerView so track changes
        /// from the player can scroll it later.
        /// </summary>
        void SetDataPlaylistPost(TimeLineViewHolder viewHolder, PlaylistPost myPost)
        {
            PlaylistPost playlistPost = myPost as PlaylistPost;

            PlayListRecyclerView = viewHolder.ItemView.FindViewById<RecyclerView>(Resource.Id.recyclerView);


            MultinetworkAdapter adapter = new MultinetworkAdapter(playlistPost, PlayListRecyclerView);

            InitRecyclerView(PlayListRecyclerView, new CarouselLayoutManager(0, false), adapter, viewHolder, myPost);

            if (playlistPost.Posts.Count > 0)
            {
                SetTime(viewHolder, playlistPost.Posts[0]);
            }

            TypefaceStyle textStyle = TypefaceStyle.Normal;

            viewHolder.PostInfo.SetTypeface(Mivalor.Droid.Factory.Fonts.Get(Mivalor.Factory.FontType.Medium), textStyle);
            viewHolder.PostInfo.SetTextColor(colorService.GetColor(myPost.TextColor));
            // When the playlist is named after its owner the post Title is shown. Otherwise the
            // localized PlaylistName format gets the playlist name as {0} and the user name as
            // {1}.
            if (((PlaylistPost)myPost).Playlist.name == myPost.User.Name)
            {
                viewHolder.PostInfo.Text = ((MultiNetworkPostBase)myPost).Title;
            }
            else
            {
                viewHolder.PostInfo.Text = string.Format(Resolver.Resolve<ILocalize>().GetString("PlaylistName"), ((PlaylistPost)myPost).Playlist.name, myPost.User.Name);
            }
            SetUrlLinks(viewHolder.PostInfo);

            viewHolder.HeaderLayout.SetBackgroundColor(colorService.GetColor(DroidApplication.CurrentChannel.Color));

            if (playlistPost.Posts.Count > 0)
            {
                viewHolder.IdNumberTextview.Text = "1/" + playlistPost.Posts.Count;
            }
            else
            {
                viewHolder.IdNumberTextview.Text = "0/" + 0;
            }

            viewHolder.ViewListIcon.Visibility = ViewStates.Visible;
            // Playlist posts hide the time row entirely, even though SetTime above fills it for
            // non-empty lists.
            viewHolder.TimePost.Visibility = ViewStates.Gone;
            // MusicId is converted to a number and compared with the player's played list id to
            // restore the carousel position.
            MoveToPlayedTrack(PlayListRecyclerView, Convert.ToInt32(playlistPost.MusicId), TypePostTimeLine.Playlist);
        }

        /// <summary>
        /// Binds an audio post. ItemTitle gets the text data; PostInfo ends up with the AudioPost
        /// title, since the later assignment replaces the earlier one. The cover loads at Cell
        /// resolution.
        /// </summary>
        void SetDataAudioPost(TimeLineViewHolder viewHolder, PostBase myPost)
        {
            SetTime(viewHolder, myPost);
            TypefaceStyle textStyle = TypefaceStyle.Normal;
            viewHolder.ItemTitle.SetTypeface(Mivalor.Droid.Factory.Fonts.Get(Mivalor.Factory.FontType.Medium), textStyle);
            if (!string.IsNullOrEmpty(myPost.Title))
            {
                viewHolder.PostInfo.Text = myPost.Title;
            }
            else
            {
                viewHolder.PostInfo.Text = myPost.TextData;
            }
            viewHolder.ItemTitle.SetTextColor(colorService.GetColor(postTextColor));
            viewHolder.ItemTitle.Text = myPost.TextData;

            viewHolder.PostInfo.SetTypeface(Mivalor.Droid.Factory.Fonts.Get(Mivalor.Factory.FontType.Medium), textStyle);
            viewHolder.PostInfo.Text = (myPost as AudioPost).Title;
            viewHolder.PostInfo.SetTextColor(colorService.GetColor(postTextColor));
            SetBackgroundPostColor(viewHolder, DroidApplication.CurrentChannel.Color);

            SetImageAndTextLikes(viewHolder, myPost);


            viewHolder.LoadMusicImageUrl(((AudioPost)myPost).ImageData, ResolutionMusicType.Cell);
        }

        /// <summary>
        /// Chooses the small network badge. A type not listed leaves whatever image the button
        /// already had.
        /// </summary>
        void SetIconSocialMedia(TimeLineViewHolder viewHolder, PostBase myPost)
        {
            if (myPost.SocialNetworkType == SocialNetworkType.Facebook)
            {
                viewHolder.SocialMediaButton.SetImageResource(Resource.Drawable.ic_post_facebook);
            }
            else if (myPost.SocialNetworkType == SocialNetworkType.Instagram)
            {
                viewHolder.SocialMediaButton.SetImageResource(Resource.Drawable.ic_post_instagram);
            }
            else if (myPost.SocialNetworkType == SocialNetworkType.Twitter)
            {
                viewHolder.SocialMediaButton.SetImageResource(Resource.Drawable.ic_post_twitter);
            }
            else if (myPost.SocialNetworkType == SocialNetworkType.Youtube)
            {
                viewHolder.SocialMediaButton.SetImageResource(Resource.Drawable.ic_post_youtube);
            }
            else if (myPost.SocialNetworkType == SocialNetworkType.Mivalor)
            {
                viewHolder.SocialMediaButton.SetImageResource(Resource.Drawable.ic_post_mivalor);
            }
        }

        /// <summary>
        /// Formats and sets the time label inside a RunOnUiThread callback. Ordering relative to
        /// the other bind steps depends on the thread this runs on.
        /// </summary>
        void SetTime(TimeLineViewHolder viewHolder, PostBase myPost)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                if (viewHolder != null)
                {
                    // The duration text is built from the post's StartTime, Time and IsInfinite
                    // flag by Utilities.ConvertToDuration.
                    string time = Utilities.ConvertToDuration(myPost.StartTime, myPost.Time, myPost.IsInfinite);
                    viewHolder.TimePost.Text = time;
                }

            });
        }

        /// <summary>
        /// Turns web URLs in the current text into clickable spans and colors them with the link
        /// color. It must run after Text is assigned.
        /// </summary>
        void SetUrlLinks(TextView textView)
        {
            Linkify.AddLinks(textView, MatchOptions.WebUrls);
            textView.SetLinkTextColor(colorService.GetColor(linkColor));
        }

        /// <summary>
        /// Layouts without a separate color strip get the channel color on the text view itself.
        /// </summary>
        void SetBackgroundPostColor(TimeLineViewHolder viewHolder, string colorName)
        {
            if (viewHolder.ColorLayout != null)
            {
                viewHolder.ColorLayout.SetBackgroundColor(colorService.GetColor(colorName));
            }
            else
            {
                viewHolder.PostInfo.SetBackgroundColor(colorService.GetColor(colorName));
            }
        }

        /// <summary>
        /// Downloads synchronously and blocks the calling thread until done. An empty response
        /// returns null, and a failed request throws from DownloadData.
        /// </summary>
        private Android.Graphics.Bitmap GetImageBitmapFromUrl(string url)
        {
            Bitmap bitmap = null;

            using (WebClient webClient = new WebClient())
            {
                var imageBytes = webClient.DownloadData(url);
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    // DecodeByteArray returns null when the bytes are not a decodable image, so
                    // callers must handle a null bitmap either way.
                    bitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Header play callback. It reacts only after a header has been bound.
        /// </summary>
        private void OnPlayButtonPressed(bool isPlay)
        {
            if (headerViewHolder != null)
            {
                if (isPlay)
                {
                    ShowMiniPlayerView();
                }
                else
                {
                    ShowMiniPlayerView();
                }
            }
        }

        /// <summary>
        /// The isFollow argument is not read. The direction comes from the current channel's
        /// IsFollowing flag, so a tap subscribes when not following and unsubscribes otherwise.
        /// </summary>
        private void OnFollowButtonPressed(bool isFollow)
        {
            Channel channel = DroidApplication.CurrentChannel;

            if (headerViewHolder != null && channel != null)
            {
                if (!channel.IsFollowing)
                {
                    AddSubscription();
                }
                else
                {
                    RemoveSubscription();
                }
            }
        }

        /// <summary>
        /// Subscribes to the current channel. The follow buttons stay disabled during the await so
        /// repeated taps cannot start overlapping requests, and are re-enabled whatever the result.
        /// </summary>
        async void AddSubscription()
        {
            if (DroidApplication.CurrentChannel != null)
            {
                headerViewHolder.EnableFollowButtons(false);

                if (await subscriptionManager.AddSubscription(DroidApplication.CurrentChannel))
                {
                    // The label switches to the unfollow text only when the manager reports
                    // success. A failed request keeps the old label.
                    headerViewHolder.SetFollowButtons(localizeServices.GetString("UnfollowMessage"));
                }

                headerViewHolder.EnableFollowButtons(true);
                // Refreshes the follow, premium and subscribe buttons so they match the channel
                // state after the request.
                headerViewHolder.SetFollowPremiumSubscribeButtons();
            }
        }

        /// <summary>
        /// Mirror of AddSubscription. The label becomes the follow text only when removal succeeds.
        /// </summary>
        async void RemoveSubscription()
        {
            headerViewHolder.EnableFollowButtons(false);

            if (DroidApplication.CurrentChannel != null)
            {
                var removeSubscription = await subscriptionManager.RemoveSubscription(DroidApplication.CurrentChannel);

                if (removeSubscription)
                {
                    headerViewHolder.SetFollowButtons(localizeServices.GetString("FollowMessage"));
                }

                headerViewHolder.EnableFollowButtons(true);
                headerViewHolder.SetFollowPremiumSubscribeButtons();
            }
        }

        /// <summary>
        /// Sets up a nested carousel: one visible item zoomed by the post-layout listener,
        /// centering on scroll, and clicks on the centered item. Selection changes update the outer
        /// holder through MyOnCenterItemSelectionListener.
        /// </summary>
        private void InitRecyclerView(RecyclerView recyclerView, CarouselLayoutManager layoutManager, MultinetworkAdapter adapter, TimeLineViewHolder viewHolder, PostBase multiNetworkPost)
        {
            layoutManager.SetPostLayoutListener(new CarouselZoomPostLayoutListener());
            layoutManager.SetMaxVisibleItems(1);

            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.HasFixedSize = true;
            recyclerView.SetAdapter(adapter);
            recyclerView.AddOnScrollListener(new CenterScrollListener());


            DefaultChildSelectionListener.InitCenterItemListener(new MyOnCenterItemClickListener(adapter), recyclerView, layoutManager);
            // The post is cast to MultiNetworkPostBase, so only carousel posts may be passed here.
            layoutManager.AddOnItemSelectionListener(new MyOnCenterItemSelectionListener(viewHolder, (MultiNetworkPostBase)multiNetworkPost));
        }

        /// <summary>
        /// Scrolls a carousel to the track saved for the list the player is playing. It does
        /// nothing when the player is closed.
        /// </summary>
        private void MoveToPlayedTrack(RecyclerView recyclerView, long postListId, TypePostTimeLine type)
        {
            if (DroidApplication.viewPlayer.IsPlayerOpened() == true)
            {
                long listId = -1;
                // The player's list id is used for playlist posts only when the player is on a
                // Playlist or LastPlayed list, and for podcast posts always. Otherwise listId
                // stays -1.
                if (((DroidApplication.viewPlayer.MusicListType == Bellalix.Models.Music.MusicListType.Playlist || DroidApplication.viewPlayer.MusicListType == Bellalix.Models.Music.MusicListType.LastPlayed) && type == TypePostTimeLine.Playlist) || type == TypePostTimeLine.Podcast)
                {
                    listId = DroidApplication.viewPlayer.PlayedListId;
                }

                if (listId == postListId)
                {
                    // The saved index is read from default shared preferences keyed by the list id
                    // as a string, with 0 as fallback. Example: list 42 with key "42" stored as 3
                    // scrolls to item 3.
                    var scrollToPosition = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(DroidApplication.currentActivity).GetInt(listId.ToString(), 0);
                    recyclerView.SmoothScrollToPosition(scrollToPosition);
                }
            }
        }

        /// <summary>
        /// Receives an adapter position. A like goes through the social interaction manager only
        /// when the post has a linked identity, and the visible row's like icon is then redrawn.
        /// </summary>
        void OnClickLike(int position)
        {
            var realPosition = existsFirstItemHeader ? position - 1 : position;
            var post = posts[realPosition];
            if (post.IsIdentityFound)
            {                
                socialInteractionManager.Like(post);
                posts[realPosition] = post;
                // Looks up the holder by adapter position, not post index, because the
                // RecyclerView counts the header row.
                var viewHolder = recyclerView.FindViewHolderForAdapterPosition(position) as TimeLineViewHolder;
                SetLikeImage(viewHolder, post);
            }
            else
            {
                // Without a linked identity the post is marked not liked and the user is asked to
                // link the network.
                post.IsLiked = false;
                ShowAlertNoSocialNetworkLinked(post);
            }
        }

        private void ShowAlertNoSocialNetworkLinked(PostBase post)
        {
            var localize = Resolver.Resolve<ILocalize>();

            var title = localize.GetString("CheckSocialNetworkIsLinkedTitle");
            // The message is the localized template with the network enum name as {0}. Choosing
            // "Now" opens the customize-channel screen through OnSubscribeSocialNetwork.
            var message = string.Format(localize.GetString("CheckSocialNetworkIsLinkedMessage"), post.SocialNetworkType.ToString());


            userDialogs.AlertWithCancel(message,title, "Now", "Later",
                OnSubscribeSocialNetwork, null);
        }

        /// <summary>
        /// Picks the like icon from network type and IsLiked. Facebook posts hide the icon;
        /// Instagram and Twitter use the heart (full or empty); YouTube uses the Facebook-colored
        /// or YouTube like images.
        /// </summary>
        private void SetLikeImage(TimeLineViewHolder timeLineViewHolder, PostBase post)
        {
            if (timeLineViewHolder.LikeImageView != null)
            {

                var componentActive = post.IsLiked;
                if (post.SocialNetworkType == SocialNetworkType.Facebook)
                {
                    timeLineViewHolder.LikeImageView.Visibility = ViewStates.Gone;
                }
                else if (componentActive && (post.SocialNetworkType == SocialNetworkType.Instagram || post.SocialNetworkType == SocialNetworkType.Twitter))
                {
                    timeLineViewHolder.LikeImageView.SetImageResource(Resource.Drawable.social_channel_instaheartfull);
                }
                else if (componentActive && (post.SocialNetworkType == SocialNetworkType.Facebook || post.SocialNetworkType == SocialNetworkType.Youtube))
                {
                    timeLineViewHolder.LikeImageView.SetImageResource(Resource.Drawable.social_channel_facebook_color);
                }
                else if (!componentActive && (post.SocialNetworkType == SocialNetworkType.Instagram || post.SocialNetworkType == SocialNetworkType.Twitter))
                {
                    timeLineViewHolder.LikeImageView.SetImageResource(Resource.Drawable.social_channel_instaheart);
                }
                else if (!componentActive && (post.SocialNetworkType == SocialNetworkType.Facebook || post.SocialNetworkType == SocialNetworkType.Youtube))
                {
                    timeLineViewHolder.LikeImageView.SetImageResource(Resource.Drawable.social_channel_youtube_like);
                }
            }

            // The non-interactive icon is resolved by drawable name at runtime from
            // GetResourceFromPost, using the current activity's package.
            if (timeLineViewHolder.LikeImageViewNoAction != null)
            {
                var resource = GetResourceFromPost(post);
                var imageResource = DroidApplication.currentActivity.Resources.GetIdentifier(resource, "drawable", DroidApplication.currentActivity.PackageName);
                timeLineViewHolder.LikeImageViewNoAction.SetImageResource(imageResource);
            }
        }

        /// <summary>
        /// Shows the post's like count, formatted by Utilities.FormatNumber, when the layout has a
        /// count view.
        /// </summary>
        private void SetLikeText(TimeLineViewHolder timelineViewHolder, PostBase post)
        {
            if (timelineViewHolder.NumLikes != null)
            {
                var numLikes = post.Likes;
                timelineViewHolder.NumLikes.Text = Utilities.FormatNumber(numLikes);
            }
        }

        /// <summary>
        /// Searches only assets whose exact type is MultinetworkAsset and returns the first child
        /// whose Id equals postId, or null when none matches.
        /// </summary>
        Bellalix.Models.Channels.AssetBase SearchCurrentAsset(Bellalix.Models.Channels.Channel channel, string postId)
        {
            foreach (var asset in channel.Assets.Where(a => a.GetType() == typeof(MultinetworkAsset)))
            {
                var currentAsset = ((MultinetworkAsset)asset).Assets.FirstOrDefault(a => a.Id == postId);

                if (currentAsset != null)
                {
                    return currentAsset;
                }
            }
            return null;

        }

        /// <summary>
        /// Player callback with the new track id, where -1 means no track. Every playlist and
        /// podcast post is scanned and the index from the last match is applied to
        /// PlayListRecyclerView.
        /// </summary>
        void OnViewPlayerTrackChanged(object sender, long trackId)
        {
            if (trackId != -1 && PlayListRecyclerView != null)
            {
                var position = -1;
                foreach (var post in posts)
                {
                    if (post != null)
                    {
                        if (post.GetType() == typeof(PlaylistPost))
                        {
                            var playListPost = (PlaylistPost)post;
                            // Linear search through the post's tracks; the break leaves only this
                            // inner loop. Example: a match at track 2 sets position to 2, and a
                            // later match in another post replaces it.
                            for (int i = 0; i < playListPost.Playlist.Count(); i++)
                            {
                                if (playListPost.Playlist.GetItem(i).id == trackId)
                                {
                                    position = i;
                                    break;
                                }
                            }
                        }
                        else if (post.GetType() == typeof(PodcastPost))
                        {
                            var podcastPost = (PodcastPost)post;
                            for (int i = 0; i < podcastPost.Playlist.Count(); i++)
                            {
                                if (podcastPost.Playlist.GetItem(i).id == trackId)
                                {
                                    position = i;
                                    break;
                                }
                            }
                        }
                    }

                }
                if (position != -1)
                {
                    PlayListRecyclerView.SmoothScrollToPosition(position);
                }
            }
        }

        /// <summary>
        /// Maps a network to a drawable name: Facebook and YouTube share one image, and Twitter and
        /// Instagram share another.
        /// </summary>
        string GetResourceFromPost(PostBase post)
        {
            if (post.SocialNetworkType == SocialNetworkType.Facebook)
            {
                return "social_channel_facebook_like";
            }
            else if (post.SocialNetworkType == SocialNetworkType.Twitter)
            {
                return "social_channel_instagram_like";
            }
            else if (post.SocialNetworkType == SocialNetworkType.Youtube)
            {
                return "social_channel_facebook_like";
            }
            else if (post.SocialNetworkType == SocialNetworkType.Instagram)
            {
                return "social_channel_instagram_like";
            }
            return "";
        }

        /// <summary>
        /// Reads the decimal separator of the default locale's currency format, using '.' when that
        /// format is not a DecimalFormat.
        /// </summary>
        char GetDecimalSeparator()
        {
            char decimalSeparator;
            NumberFormat numberFormat = NumberFormat.CurrencyInstance;
            if (numberFormat is DecimalFormat)
            {
                decimalSeparator = ((DecimalFormat)numberFormat).DecimalFormatSymbols.DecimalSeparator;
            }
            else
            {
                decimalSeparator = '.';
            }
            return decimalSeparator;
        }

        /// <summary>
        /// Shortens large counts to one decimal with a suffix. Example: 2,500,000 gives "2.5M",
        /// 12,345 gives "12.3K", and 4,800 stays "4800". The boundaries are strict, so exactly
        /// 1,000,000 and exactly 5,000 are printed in full.
        /// </summary>
        string FormatNumLikes(int numLikes)
        {
            var formatted = "";

            var decimalSeparator = GetDecimalSeparator();

            if (numLikes > 1000000)
            {
                var fLikes = (double)numLikes / 1000000;
                // string.Format uses the current .NET culture, so the decimal mark in "0.0"
                // follows that culture.
                formatted = string.Format("{0:0.0}M", fLikes);
            }
            else if (numLikes > 5000 && numLikes < 1000000)
            {
                var fLikes = (double)numLikes / 1000;
                formatted = string.Format("{0:0.0}K", fLikes);
            }
            else
            {
                formatted = numLikes.ToString();
            }

            formatted.Replace('.', decimalSeparator);

            return formatted;
        }

        /// <summary>
        /// Posts on networks other than the one tested here show a like count and icon. For that
        /// one both views are hidden without null checks, so its layouts must contain them.
        /// </summary>
        void SetImageAndTextLikes(TimeLineViewHolder viewHolder, PostBase post)
        {
            if (post.SocialNetworkType != SocialNetworkType.Mivalor)
            {
                SetLikeText(viewHolder, post);
                SetLikeImage(viewHolder, post);
            }
            else
            {
                viewHolder.LikeImageView.Visibility = ViewStates.Gone;
                viewHolder.NumLikes.Visibility = ViewStates.Gone;
            }
        }
        /// <summary>
        /// Opens the customize-channel screen for the user's profile on top of the main page, so a
        /// network can be linked before liking.
        /// </summary>
        void OnSubscribeSocialNetwork()
        {
            ICustomizeChannelViewController customizeChannelViewController = Resolver.Resolve<ICustomizeChannelViewController>();
            customizeChannelViewController.Load(dataManager.Profile);

            ((FragmentActivity)DroidApplication.currentActivity)
                .SupportFragmentManager
                .BeginTransaction()
                .Add(Resource.Id.MainPageDroid, customizeChannelViewController as Android.Support.V4.App.Fragment)
                .AddToBackStack(null)
                .CommitAllowingStateLoss();
        }
    }
}
