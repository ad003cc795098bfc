/*
 * Builds a group story screen inside an already inflated view. It sets up a toolbar with a back
 * button and a title, a vertical RecyclerView of posts fed by a TimeLineAdapter, and the current
 * channel's image in a circle view. The adapter and its scroll listener each take the other in
 * their constructors, so a first adapter is built without a listener, the listener is built with
 * it, and a second adapter is built with the listener and attached. StopVideo forwards to that
 * listener.
 */
namespace Mivalor.Droid.Views.Adapters.TimelineView
{
    using Android.Graphics;
    using Android.Support.V4.App;
    using Android.Support.V7.Widget;
    using Android.Views;
    using Android.Widget;
    using Bellalix.Utils.AppMessage;
    using Bellalix.Utils.Tools;
    using Mivalor.Droid.Adapters.TimelineView;
    using Mivalor.Droid.CustomControls.GlideListeners;
    using Mivalor.Logic.DataLogic;
    using Mivalor.Logic.DataLogic.ChannelContentLogic;
    using Mivalor.Logic.DataLogic.ChannelLogic;
    using Mivalor.ViewControllers;
    using Mivalor.ViewControllers.Timeline;
    using Mivalor.Logic.OnBoarding;
    using Mivalor.Logic.SessionLogic;
    using System.Collections.Generic;
    using System.Linq;
    using Bellalix.Models.Views;
    using Bellalix.Models;
    using Mivalor.Droid.Views.TimelineView;
    using Com.Bumptech.Glide;
    using Refractored.Controls;

    /// <summary>
    /// Group story view.
    /// </summary>
    public class GroupStoryView
    {
        View view;
        RecyclerView recyclerView;
        /// <summary>
        /// Ends up holding the second adapter, the one actually set on the RecyclerView.
        /// </summary>
        TimeLineAdapter timelineAdapter;
        Android.Support.V7.Widget.Toolbar toolBar;
        ProgressBar progressBar;
        LinearLayoutManager layoutManager;
        ImageButton backImageButton;
        TextView titleTextView;
        /// <summary>
        /// Built with the first adapter instance; StopVideo is routed through it.
        /// </summary>
        RecyclerViewOnScrollListener onScrollListener;
        readonly ISocialInteractionManager socialInteractionManager;
        ISessionManager sessionManager;
        bool randomPlay;
        CircleImageView circleImageView;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupStoryView"/> class.
        /// </summary>
        /// <param name="view">View.</param>
        /// <param name="dataManager">Data manager.</param>
        /// <param name="subscriptionManager">Subscription manager.</param>
        /// <param name="userDialog">User dialog.</param>
        /// <param name="localizeServices">Localize services.</param>
        /// <param name="colorService">Color service.</param>
        /// <param name="targetFragment">Target fragment.</param>
        /// <param name="title">Title.</param>
        /// <param name="postList">Post list.</param>
        /// <param name="headerTextColor">Header text color.</param>
        /// <param name="headerBackgroundColor">Header background color.</param>
        /// <param name="sessionManager">Session manager.</param>
        public GroupStoryView(
            View view,
            IDataManager dataManager,
            ISubscriptionManager subscriptionManager,
            IUserDialogs userDialog,
            ILocalize localizeServices,
            IColorsServices<Android.Graphics.Color> colorService,
            Android.Support.V4.App.Fragment targetFragment,
            string title,
            List<PostBase> postList,
            Android.Graphics.Color headerTextColor,
            Android.Graphics.Color headerBackgroundColor,
            ISocialInteractionManager socialInteractionManager,
            ISessionManager sessionManager,
            bool randomPlay)
        {
            this.view = view;
            this.randomPlay = randomPlay;
            this.socialInteractionManager = socialInteractionManager;
            this.sessionManager = sessionManager;

            // The toolbar, progress bar, circle image and RecyclerView are looked up in the passed
            // view, so its layout must contain every one of these ids.
            this.toolBar = this.view.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.main_toolbar);
            this.toolBar.SetBackgroundColor(headerBackgroundColor);

            this.backImageButton = (ImageButton)this.toolBar.FindViewById(Resource.Id.back_image_button_id);
            this.backImageButton.Visibility = ViewStates.Visible;
            // Going back pops the current activity's fragment back stack rather than touching this
            // view.
            this.backImageButton.Click += (sender, e) =>
            {
                DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
            };
            this.titleTextView = (TextView)this.toolBar.FindViewById(Resource.Id.title_text_view_id);
            this.titleTextView.Visibility = ViewStates.Visible;
            this.titleTextView.Text = title;

            this.progressBar = this.view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            this.progressBar.Visibility = ViewStates.Gone;
            this.circleImageView = (CircleImageView)this.view.FindViewById(Resource.Id.circle_image_view_id);
            this.circleImageView.Visibility = ViewStates.Visible;
            this.recyclerView = (RecyclerView)this.view.FindViewById(Resource.Id.group_story_recyclerview_id);
            this.layoutManager = new LinearLayoutManager(DroidApplication.currentActivity);
            this.recyclerView.SetLayoutManager(this.layoutManager);
            // Keeps up to 20 off-screen rows before they go to the shared recycled pool, so
            // scrolling back to them needs no rebinding.
            this.recyclerView.SetItemViewCacheSize(20);
            this.recyclerView.DrawingCacheEnabled = true;
            this.recyclerView.DrawingCacheQuality = DrawingCacheQuality.High;

            // Instantiate for the trick on the onScroollListener add
            this.timelineAdapter = new TimeLineAdapter(
                DroidApplication.currentActivity,
                postList,
                null,
                colorService,
                userDialog,
                localizeServices,
                dataManager,
                subscriptionManager,
                false,
                this.socialInteractionManager,
                this.sessionManager,
                this.randomPlay,
                this.recyclerView);

            // The listener needs an adapter at construction, which is why the first adapter
            // exists.
            this.onScrollListener = new RecyclerViewOnScrollListener(
                DroidApplication.currentActivity,
                this.layoutManager,
                this.timelineAdapter,
                this.recyclerView,
                null);

            // Same arguments as the first adapter except the scroll listener; the listener was
            // built with the first instance.
            this.timelineAdapter = new TimeLineAdapter(
                DroidApplication.currentActivity,
                postList,
                this.onScrollListener,
                colorService,
                userDialog,
                localizeServices,
                dataManager,
                subscriptionManager,
                false,
                this.socialInteractionManager,
                this.sessionManager,
                this.randomPlay,
                this.recyclerView);

            // Removes any scroll listeners already on this RecyclerView, so only the listener
            // added below reacts to scrolling.
            this.recyclerView.ClearOnScrollListeners();
            // ToList gives the listener its own copy of the post list.
            this.onScrollListener.SetPots(postList.ToList());
            // The target fragment is set before the adapter is attached, so it is already there
            // for the first bind.
            this.timelineAdapter.TargetFragment = targetFragment;
            this.recyclerView.SetAdapter(this.timelineAdapter);
            this.recyclerView.AddOnScrollListener(this.onScrollListener);

            // A detached 300 by 300 ImageView is Glide's target; the callback also receives the
            // circle view through SetImage. DroidApplication.CurrentChannel must already be set,
            // for example by MyFavoritesAdapter.OnClick.
            ImageView imageView = new ImageView(DroidApplication.currentActivity);
            imageView.LayoutParameters = new ViewGroup.LayoutParams(300, 300);
            ImageLoadFinishedCallBack imageLoadedListener = new ImageLoadFinishedCallBack(imageView, DroidApplication.CurrentChannel.ImageUrl);
            imageLoadedListener.SetImage(this.circleImageView);

            // Loads the high-quality variant, shows the same placeholder while loading and on
            // error, and skips the fade-in animation.
            Glide.With(DroidApplication.currentActivity)
                .Load(Bellalix.Utils.Tools.ImageFormatService
				      .ToSpecificFormat(DroidApplication.CurrentChannel.ImageUrl, ResolutionType.hq))
                .Placeholder(Resource.Drawable.placeholder_320_x_320).Listener(imageLoadedListener)
                .Error(Resource.Drawable.placeholder_320_x_320)
                .DontAnimate()
                .Into(imageView);
        }

        /// <summary>
        /// Stops the video.
        /// </summary>
        public void StopVideo()
        {
            // The null-conditional call makes StopVideo a no-op if the listener is null.
            this.onScrollListener?.StopVideo();
        }
    }
}
