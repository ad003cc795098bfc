/*
 * Android fragment that shows discovery channel lists for three filters: social channels, radio
 * and podcast. OnCreateView builds the discovery view and a scroll listener over it, and
 * OnViewCreated then loads the social list. Event handlers are attached in OnResume and removed in
 * OnPause. Each loader either shows data the matching logic object already holds, or shows the
 * progress bar and waits for a one-shot result event. Application-wide flags on DroidApplication
 * record which category has been loaded, and selecting one category clears the flags of the
 * others.
 */
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using SelvaVik.Droid.Views.Discovery;
using Bellalix.Models.Channels;
using Bellalix.Models.Views;
using Mivalor.Droid.Views.Discovery;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DataLogic.DiscoveryLogic;
using Mivalor.Logic.DataLogic.MusicDiscoveryLogic;
using Mivalor.Logic.DataLogic.PodcastLogic;
using Mivalor.Logic.DataLogic.RadioLogic;
using Mivalor.Logic.DataLogic.SearchLogic;
using Mivalor.Logic.DataLogic.TuneMojis;
using Mivalor.ViewControllers.Discovery;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SelvaVik.Droid.ViewControllers.Discovery
{
    /// <summary>
    /// The view, discoveryView and scrollListener fields are set only in OnCreateView, so every
    /// lifecycle method and handler below depends on that having run first.
    /// </summary>
    public class DiscoverySelvaVikViewController : Android.Support.V4.App.Fragment, IDiscoveryViewController
    {
        private readonly IDataManager dataManager;
        private DiscoveryOnScrollListener scrollListener;
        private IDiscoveryLogic discoveryLogic;
        private IRadioLogic radioLogic;
        private IPodcastLogic podcastLogic;
        protected readonly ISearchManager searchManager;
        protected readonly ICategoriesManager categoriesManager;
        protected View view;
        protected DiscoverySelvaVikView discoveryView;
        /// <summary>
        /// Holds the token for the latest page request. ScrollBottomReached cancels and replaces it
        /// each time, so only the newest request keeps a live token.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        public DiscoverySelvaVikViewController(IDataManager dataManager, ISearchManager searchManager, 
            ICategoriesManager categoriesManager, IDiscoveryLogic discoveryLogic, 
            IRadioLogic radioLogic, IPodcastLogic podcastLogic, 
            ITuneMojisLogic tuneMojisLogic,IMusicDiscoveryLogic musicLogic) 
        {
            this.dataManager = dataManager;
            this.searchManager = searchManager;
            this.categoriesManager = categoriesManager;
            this.discoveryLogic = discoveryLogic;
            this.radioLogic = radioLogic;
            this.podcastLogic = podcastLogic;
        }

        /// <summary>
        /// The layout is inflated with attachToRoot false, and the fragment returns the view for
        /// the fragment manager to attach. The scroll listener wraps the same discovery view and is
        /// registered with it, so it can raise OnBottomReached.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.view = inflater.Inflate(Resource.Layout.DiscoverySelvaVikView, container, false);
            this.discoveryView = new DiscoverySelvaVikView(this.view);
            this.scrollListener = new DiscoveryOnScrollListener((IDiscoveryView)this.discoveryView);
            this.discoveryView.AddScrollListener(this.scrollListener);
            return this.view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The social list is loaded on every view creation, whichever filter the view reports.
            this.LoadDiscoverySocialData();

        }

        public override void OnPause()
        {
            UnsubscribeAllEvents();
            InputMethodManager inputManager = (InputMethodManager)Mivalor.Droid.DroidApplication.currentActivity.GetSystemService(global::Android.App.Activity.InputMethodService);
            base.OnPause();
        }
        public override void OnResume()
        {
            // Subscribing here and unsubscribing in OnPause keeps each += matched by a -=. Without
            // that pairing, repeated resumes would attach a handler several times and it would run
            // more than once per event.
            SubscribeEvents();
            // A visible progress bar means a result event was still awaited when OnPause detached
            // the result handlers. Re-running the load for the current filter either re-attaches
            // the handler or shows data that has arrived in the meantime.
            if (this.discoveryView.ProgressBar.Visibility == ViewStates.Visible)
            {
                OnUpdateChannels(this.discoveryView, EventArgs.Empty);
            }
            base.OnResume();
        }
        #region Event Handlers
        /// <summary>
        /// sender must be a DiscoverySelvaVikView, or the cast throws InvalidCastException.
        /// Channel, Radio and Podcast each pick their own loader, and any other filter loads
        /// nothing.
        /// </summary>
        protected void OnUpdateChannels(object sender, EventArgs e)
        {
            // All pending result handlers are detached first, so a late result for a previously
            // selected filter cannot replace the list of the new one.
            UnsubscribeDiscoveryResultEvents();

            if (((DiscoverySelvaVikView)sender).FilterSelected == SelectedFilterType.Channel)
            {
                LoadDiscoverySocialData();
            }
            else if(((DiscoverySelvaVikView)sender).FilterSelected == SelectedFilterType.Radio)
            {
                LoadDiscoveryRadioData();
            }
            else if (((DiscoverySelvaVikView)sender).FilterSelected == SelectedFilterType.Podcast)
            {
                LoadDiscoveryPodcastData();
            }
        }
        private void OnSearchResult(object sender, DiscoverySearch discoverySearch)
        {
            // The result may arrive on a background thread, so the list update is posted to the
            // current activity's UI thread.
            Mivalor.Droid.DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                this.discoveryView.LoadAllChannels(discoverySearch.Channels);
            });
        }
        private void HideKeyboard()
        {
            // Without a focused view there is no window token to hide the keyboard from, so
            // nothing happens.
            if (Mivalor.Droid.DroidApplication.currentActivity.CurrentFocus != null)
            {
                InputMethodManager imm = (InputMethodManager)Mivalor.Droid.DroidApplication.currentActivity.GetSystemService(global::Android.App.Activity.InputMethodService);
                imm.HideSoftInputFromWindow(Mivalor.Droid.DroidApplication.currentActivity.CurrentFocus.WindowToken, 0);
            }
        }
        private void ScrollBottomReached(object sender, EventArgs e)
        {
            // The first request has nothing to cancel. A later one cancels the pending page
            // request before replacing the source, so a repeated bottom reach supersedes the
            // earlier request.
            if (this.cancellationTokenSource == null)
            {
                this.cancellationTokenSource = new CancellationTokenSource();
            }
            else
            {
                this.cancellationTokenSource.Cancel();
                this.cancellationTokenSource = new CancellationTokenSource();
            }
            // Only the Magazine filter asks for no more pages. The next page comes back through
            // searchManager.OnNextPage, which is handled by OnNextPage.
            if (this.discoveryView.FilterSelected != SelectedFilterType.Magazine)
            {
                this.searchManager.GetMoreResults(this.cancellationTokenSource.Token);
            }
        }
        private void OnNextPage(object sender, IList<Channel> newChannels)
        {
            Mivalor.Droid.DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                this.discoveryView.LoadMoreChannels(newChannels);
                // IsLoading is cleared only after the new items are added, so the scroll listener
                // can report the bottom again for the next page.
                this.scrollListener.IsLoading = false;
            });
        }
        #endregion
        /// <summary>
        /// The three result handlers are one-shot. Each shows the grouped channels, removes itself
        /// from the logic event, and sets the application flag for its category.
        /// </summary>
        void OnDiscoverySocialResult(object sender, IDictionary<string, IList<Channel>> discoveryElement)
        {
            discoveryView.LoadAllChannels (discoveryElement);
            this.discoveryLogic.OnChannelsDiscovery -= this.OnDiscoverySocialResult;
            Mivalor.Droid.DroidApplication.loadServerDiscoverySocialFlag = true;
        }
        void OnDiscoveryRadioResult(object sender, IDictionary<string, IList<Channel>> discoveryElement)
        {
            discoveryView.LoadAllChannels (discoveryElement);
            this.radioLogic.OnDiscoveryRadio -= this.OnDiscoveryRadioResult;
            Mivalor.Droid.DroidApplication.loadServerDiscoveryRadioFlag = true;
        }
        void OnDiscoveryPodcastResult(object sender, IDictionary<string, IList<Channel>> discoveryElement)
        {
            discoveryView.LoadAllChannels(discoveryElement);
            this.podcastLogic.OnDiscoveryPodcast -= this.OnDiscoveryPodcastResult;
            Mivalor.Droid.DroidApplication.loadServerDiscoveryPodcastFlag = true;
        }

        /// <summary>
        /// Maps the view's filter to a channel type, for example Radio to ChannelType.Radio.
        /// Magazine and any other filter fall back to Social.
        /// </summary>
        private ChannelType GetChannelType()
        {
            switch (this.discoveryView.FilterSelected)
            {
                case SelectedFilterType.Channel:
                    return ChannelType.Social;
                case SelectedFilterType.Radio:
                    return ChannelType.Radio;
                case SelectedFilterType.Podcast:
                    return ChannelType.Podcast;
                default:
                    return ChannelType.Social;
            }
        }

        /// <summary>
        /// If the logic already holds social groups, they are shown at once and the social flag
        /// ends up true. Otherwise the progress bar is shown and OnDiscoverySocialResult waits for
        /// OnChannelsDiscovery.
        /// </summary>
        private void LoadDiscoverySocialData()
        {
            if (this.discoveryLogic.DiscoverySocial.Any())
            {
                if (!Mivalor.Droid.DroidApplication.loadServerDiscoverySocialFlag)
                {
                    Mivalor.Droid.DroidApplication.loadServerDiscoverySocialFlag = true;
                }
                discoveryView.LoadAllChannels(discoveryLogic.DiscoverySocial);
            }
            else 
            {
                this.discoveryLogic.OnChannelsDiscovery += this.OnDiscoverySocialResult;
                this.discoveryView.ProgressBar.Visibility = ViewStates.Visible;
            }

            // In both branches the music, radio, podcast and tunemojis flags are cleared, so of
            // these five only the social flag can remain true.
            Mivalor.Droid.DroidApplication.loadServerDiscoveryMusicFlag = false;
            Mivalor.Droid.DroidApplication.loadServerDiscoveryRadioFlag = false;
            Mivalor.Droid.DroidApplication.loadServerDiscoveryPodcastFlag = false;
            Mivalor.Droid.DroidApplication.loadServerDiscoveryTunemojisFlag = false;
        }
        /// <summary>
        /// Follows the same cached-or-wait steps as the social loader, using
        /// radioLogic.DiscoveryRadio and OnDiscoveryRadio. It clears every flag except radio.
        /// </summary>
        private void LoadDiscoveryRadioData()
        {
            if (this.radioLogic.DiscoveryRadio.Any())
            {
                if (!Mivalor.Droid.DroidApplication.loadServerDiscoveryRadioFlag)
                {
                    Mivalor.Droid.DroidApplication.loadServerDiscoveryRadioFlag = true;
                }
                discoveryView.LoadAllChannels(radioLogic.DiscoveryRadio);
            }
            else
            {
                this.discoveryView.ProgressBar.Visibility = ViewStates.Visible;
                this.radioLogic.OnDiscoveryRadio += this.OnDiscoveryRadioResult;
            }

            Mivalor.Droid.DroidApplication.loadServerDiscoverySocialFlag = false;
            Mivalor.Droid.DroidApplication.loadServerDiscoveryMusicFlag = false;
            Mivalor.Droid.DroidApplication.loadServerDiscoveryPodcastFlag = false;
            Mivalor.Droid.DroidApplication.loadServerDiscoveryTunemojisFlag = false;
        }
        /// <summary>
        /// Follows the same cached-or-wait steps for podcasts, using podcastLogic.DiscoveryPodcast
        /// and OnDiscoveryPodcast. It clears every flag except podcast.
        /// </summary>
        private void LoadDiscoveryPodcastData()
        {
            if (this.podcastLogic.DiscoveryPodcast.Any())
            {
                if (!Mivalor.Droid.DroidApplication.loadServerDiscoveryPodcastFlag)
                {
                    Mivalor.Droid.DroidApplication.loadServerDiscoveryPodcastFlag = true;
                }
                discoveryView.LoadAllChannels(podcastLogic.DiscoveryPodcast);
            }
            else
            {
                this.discoveryView.ProgressBar.Visibility = ViewStates.Visible;
                this.podcastLogic.OnDiscoveryPodcast += this.OnDiscoveryPodcastResult;
            }

            Mivalor.Droid.DroidApplication.loadServerDiscoverySocialFlag = false;
            Mivalor.Droid.DroidApplication.loadServerDiscoveryRadioFlag = false;
            Mivalor.Droid.DroidApplication.loadServerDiscoveryMusicFlag = false;
            Mivalor.Droid.DroidApplication.loadServerDiscoveryTunemojisFlag = false;
        }

        /// <summary>
        /// Must stay the mirror of UnsubscribeAllEvents. A handler added here but not removed there
        /// stays attached after pause and is added again on the next resume.
        /// </summary>
        private void SubscribeEvents()
        {
            this.discoveryView.OnSearchListTap += this.OnUpdateChannels;
            this.discoveryView.OnSearchTap += this.OnUpdateChannels;
            this.scrollListener.OnBottomReached += this.ScrollBottomReached;
            this.searchManager.OnNextPage += this.OnNextPage;
        }
        private void UnsubscribeAllEvents()
        {
            this.discoveryView.OnSearchListTap -= this.OnUpdateChannels;
            this.discoveryView.OnSearchTap -= this.OnUpdateChannels;
            this.scrollListener.OnBottomReached -= this.ScrollBottomReached;
            this.searchManager.OnNextPage -= this.OnNextPage;
            UnsubscribeDiscoveryResultEvents();
        }
        /// <summary>
        /// Detaches the three one-shot result handlers. It is used both when the filter changes and
        /// when the fragment pauses.
        /// </summary>
        private void UnsubscribeDiscoveryResultEvents()
        {
            this.discoveryLogic.OnChannelsDiscovery -= this.OnDiscoverySocialResult;
            this.radioLogic.OnDiscoveryRadio -= this.OnDiscoveryRadioResult;
            this.podcastLogic.OnDiscoveryPodcast -= this.OnDiscoveryPodcastResult;
        }
    }
}
