/*
 * Fragment that shows a single post full screen. Load must run before the view is created:
 * OnCreateView picks the layout from type, and OnViewCreated hands the post to FullPostsView, so a
 * missing post throws at GetType. Video posts allow sensor rotation while the fragment is shown.
 * OnDestroyView puts portrait back and shows the music player bar again. A delete request raised
 * by the view goes through OnRecycle, which pops this fragment and reloads channel data once the
 * delete succeeds.
 */
using Android.OS;
using Android.Views;
using Mivalor.ViewControllers.Timeline;
using Bellalix.Services.Analytics;
using Bellalix.Models.Channels;
using Bellalix.Models.Views;
using Mivalor.Logic.DataLogic.ChannelContentLogic;
using Mivalor.Logic.DataLogic;
using Mivalor.Droid.CustomControls.Helpers;
using Mivalor.Droid.Views.FullPosts;
using Android.Content.PM;
using System;
using System.Threading.Tasks;
using Android.App;

namespace Mivalor.Droid.ViewControllers.FullPosts
{
    public class FullPostsViewController : AnimationFragmentController, IFullScreenViewController
    {
        private Android.Views.View view;
        private FullPostsView fullPostsView;
        private readonly IAnalyticsManager analyticsManager;
        private readonly IChannelContentManager channelContentManager;
        private readonly IDataManager dataManager;

        private PostBase post;
        private int type;
        public FullPostsViewController(IAnalyticsManager analyticsManager, IChannelContentManager channelContentManager, IDataManager dataManager)
        {
            this.analyticsManager = analyticsManager;
            this.channelContentManager = channelContentManager;
            this.dataManager = dataManager;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Type 3 selects the YouTube layout. Every other value, including the default 0, uses
            // the general post layout.
            if (this.type == 3)
            {
                this.view = inflater.Inflate(Resource.Layout.FullPostYouTubeFragment, container, false);
            }
            else
            {
                this.view = inflater.Inflate(Resource.Layout.FullPostLayout, container, false);
            }
            // The view helper receives the same type that chose the layout, so the two stay
            // consistent.
            this.fullPostsView = new FullPostsView(view, dataManager, type);
            return view;
        }

        public override void OnViewCreated(Android.Views.View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            this.fullPostsView.SetInfo(this.post, this.type);
            this.fullPostsView.SetCustomFullPostView();
            this.fullPostsView.OnRecycle += this.OnRecycle;
            // This is an exact runtime type match. A class derived from VideoPost or
            // YoutubeVideoPost would not unlock rotation.
            if (this.post.GetType() == typeof(VideoPost) || this.post.GetType() == typeof(YoutubeVideoPost))
            {
                DroidApplication.currentActivity.RequestedOrientation = ScreenOrientation.FullSensor;
                DroidApplication.viewPlayer.CheckStatusAndDismissPlayerIfNeeded();
            }
        }

        public override void OnDestroyView()
        {
            DroidApplication.ChangeOrientationFullPosts(false);
            base.OnDestroyView();
            this.fullPostsView.OnDestroyView();
            // The activity is put back to portrait after the view is torn down, undoing the
            // FullSensor setting made for video posts.
            DroidApplication.currentActivity.RequestedOrientation = ScreenOrientation.Portrait;
            // The player bar is shown again only when the activity layout actually contains it.
            if (DroidApplication.currentActivity.FindViewById(Resource.Id.viewPlayerMusic) != null)
            {
                DroidApplication.currentActivity.FindViewById(Resource.Id.viewPlayerMusic).Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Analytics are logged on every call. The post and type stored here are read later by
        /// OnCreateView and OnViewCreated.
        /// </summary>
        public void Load(PostBase post, int type = 0)
        {
            analyticsManager.LogPost(post);
            this.post = post;
            this.type = type;
        }

        /// <summary>
        /// This overload does nothing and returns an already completed task.
        /// </summary>
        public Task Load(ArDrop drop)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Async void event handler. The delete targets the post owner's main channel, and the
        /// fragment is popped and channel data reloaded only when Delete returns true.
        /// </summary>
        async void OnRecycle(object sender, string id)
        {
            if (await channelContentManager.Delete(post.User.MainChannelId, id))
            {
                DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
                DroidApplication.ReloadChannelData(this, EventArgs.Empty);
            }
        }
    }
}
