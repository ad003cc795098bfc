/*
 * Fragment that lists the user's favorite channels and narrows them by channel type. The view is
 * filled from the data manager's favorites when it is created and again on every resume. A filter
 * tap or the update manager's channels-changed event instead reloads it with the search manager's
 * predictive favorites for the stored channel type. The update-manager handler is attached in
 * OnViewCreated and detached in OnDestroy.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Bellalix.Models.Channels;
using Mivalor.Droid.Views.Favorites;
using Mivalor.ViewControllers.Favorites;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.TutorialLogic;
using Mivalor.Logic.DataLogic.ChannelLogic;
using Mivalor.Logic.DataLogic.SearchLogic;

namespace Mivalor.Droid.ViewControllers.Favorites
{
    public class FavoritesViewController : Fragment, IFavoritesViewController
    {
        #region Properties
        private readonly IDataManager dataManager;
        private readonly ITutorialsManager tutorialManager;
        private readonly IUpdateManager updateManager;
        private View view;
        private FavoritesView favoritesView;
        private ISearchManager searchManager;
        /// <summary>
        /// Filter used by UpdateChannels; starts as Discovery and changes only through OnFilterTap.
        /// </summary>
        private ChannelType channelType;
        #endregion

        #region Constructor

        public FavoritesViewController(IDataManager dataManager,
                                       ITutorialsManager tutorialManager,
                                       IUpdateManager updateManager,
                                       ISearchManager searchManager)
        {
            this.dataManager = dataManager;
            this.tutorialManager = tutorialManager;
            this.updateManager = updateManager;
            this.searchManager = searchManager;
            this.channelType = ChannelType.Discovery;
        }
        #endregion

        #region View lifecycle
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.view = inflater.Inflate(Resource.Layout.MainFavorites, container, false);
            this.favoritesView = new FavoritesView(this.view);

            return this.view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            favoritesView.LoadChannels(dataManager.Favorites);

            // Removing before adding keeps a single handler when the view is created again while
            // the fragment lives on.
            this.updateManager.OnMyChannelsChanged -= this.OnReloadMyChannels;
            this.updateManager.OnMyChannelsChanged += this.OnReloadMyChannels;
            this.favoritesView.OnSearchTap += this.OnFilterTap;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Skips the reload when OnCreateView has not built a view. A resume shows the
            // unfiltered favorites even though channelType stays as it was.
            favoritesView?.ReloadChannels(dataManager.Favorites);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            this.updateManager.OnMyChannelsChanged -= this.OnReloadMyChannels;
        }
        #endregion

        #region Actions
        /// <summary>
        /// The event can arrive on any thread; the reload uses the stored filter.
        /// </summary>
        private void OnReloadMyChannels(object sender, System.EventArgs e)
        {
            ((Android.App.Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                this.UpdateChannels();
            });
        }

        private void OnFilterTap(object sender, ChannelType myChannelType)
        {
            this.channelType = myChannelType;
            this.UpdateChannels();
        }

        private void UpdateChannels()
        {
            // The list is computed on the calling thread and only the view update is moved to the
            // UI thread.
            var channels = this.searchManager.PredictiveFavorites(this.channelType);
            ((Android.App.Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                this.favoritesView.ReloadChannels(channels);
            });
        }

        #endregion
    }
}
