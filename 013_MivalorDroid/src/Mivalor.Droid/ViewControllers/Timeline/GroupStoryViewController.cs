/*
 * Fragment that shows a grouped multi-network post, with its title and post list under a header
 * coloured from the post. Load must be called before OnCreateView, because OnCreateView passes the
 * stored title, post list and colours into the GroupStoryView constructor. Values set by a later
 * Load do not reach a view that has already been built. The view also receives this controller and
 * the RandomPlay flag, which subclasses can change. OnDestroy stops any video the view is playing.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Bellalix.Models.Views;
using Mivalor.Droid.Views.Adapters.TimelineView;
using Mivalor.Droid.Views.TimelineView;
using Mivalor.Logic.Factories;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DataLogic.ChannelLogic;
using Mivalor.Logic.DataLogic.ChannelContentLogic;
using Mivalor.ViewControllers.Timeline;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Android.Widget;
using Bellalix.Utils;
using Bellalix.Models.Server;
using Android.Support.V7.Widget;
using Bellalix.Models.Channels;
using Mivalor.Logic.SessionLogic;

namespace Mivalor.Droid.ViewControllers.Timeline
{
    public class GroupStoryViewController : Fragment, IGroupStoryViewController
    {
        #region Member variables

        private readonly IDataManager dataManager;
        private readonly ISubscriptionManager subscriptionManager;
        private readonly IUserDialogs userDialog;
        private readonly ILocalize localizeServices;
        private readonly IPostsFactory postFactory;
        private readonly IColorsServices<Color> colorService;
        private readonly ISocialInteractionManager socialInteractionManager;

        /// <summary>
        /// Video-only subset of postList, built in Load through the posts factory.
        /// </summary>
        private List<PostBase> videosPosts;
        private List<PostBase> postList;
        private string title;
        /// <summary>
        /// Both colours keep their default value until Load sets them.
        /// </summary>
        private Color headerBackgroundColor;
        private Color headerTextColor;
        private GroupStoryView groupStoryView;
        private ISessionManager sessionManager;
        #endregion

        #region Contructors

        public GroupStoryViewController(
            IDataManager dataManager,
            IUserDialogs userDialog,
            ILocalize localizeServices,
            ISubscriptionManager subscriptionManager,
            IColorsServices<Color> colorService,
            IPostsFactory postFactory,
            ISocialInteractionManager socialInteractionManager,
            ISessionManager sessionManager)
        {
            this.dataManager = dataManager;
            this.userDialog = userDialog;
            this.localizeServices = localizeServices;
            this.subscriptionManager = subscriptionManager;
            this.colorService = colorService;
            this.postFactory = postFactory;
            this.socialInteractionManager = socialInteractionManager;
            this.sessionManager = sessionManager;
        }

        #endregion

        #region Fragment Life Cycle

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var rootView = inflater.Inflate(Resource.Layout.GroupStoryViewFragment, container, false);
            // Every argument except rootView and the managers comes from Load, so it is read here
            // exactly once.
            this.groupStoryView = new GroupStoryView(
                rootView,
                this.dataManager,
                this.subscriptionManager,
                this.userDialog,
                this.localizeServices,
                this.colorService,
                this,
                this.title,
                this.postList,
                this.headerTextColor,
                this.headerBackgroundColor,
                this.socialInteractionManager,
                this.sessionManager,
                RandomPlay());

            return rootView;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }

        public override void OnDestroy()
        {
            // The video is stopped before the base teardown runs.
            this.groupStoryView.StopVideo();
            base.OnDestroy();
        }

        /// <summary>
        /// Virtual hook, true here; it is read once, when the view is built.
        /// </summary>
        protected virtual bool RandomPlay()
        {
            return true;
        }
        #endregion

        #region Interface implementation

        /// <summary>
        /// post must not be null; its fields are read without checks.
        /// </summary>
        public void Load(MultiNetworkPostBase post)
        {
            // A post without a title uses its text data as the header title.
            if (post.Title == null)
            {
                this.title = post.TextData;
            }
            else
            {
                this.title = post.Title;
            }

            // Posts must really be a List<PostBase>; any other collection type makes this cast
            // throw InvalidCastException.
            this.postList = (List<PostBase>)post.Posts;
            this.videosPosts = this.postFactory.GetOnlyVideos(this.postList).ToList();

            // The post's colour values are turned into Android colours by the colour service.
            this.headerTextColor = this.colorService.GetColor(post.TextColor);
            this.headerBackgroundColor = this.colorService.GetColor(post.Color);
        }

        /// <summary>
        /// Required by the interface; it does nothing here.
        /// </summary>
        public void CloseChannel()
        {
        }
        #endregion
    }
}
