/*
 * Fragment that shows discovery channels under one of five filters (social, radio, podcast,
 * tunemoji, music). It fills its DiscoveryView straight from the data a logic object already
 * holds, or, when that data is empty, shows the progress bar and waits for that logic object's
 * result event. OnCreateView builds the view and the scroll listener that every later method uses,
 * so it must run first. OnResume attaches the view, scroll and paging handlers, and OnPause
 * removes them along with any pending result handler. Each load clears the DroidApplication
 * loadServer flags of the other four categories and sets its own once data is shown. Reaching the
 * bottom of the list asks the search manager for more results, which arrive through OnNextPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.OS;
using Android.Support.V4.App;
using Android.Views.InputMethods;
using Bellalix.Models.Channels;
using Bellalix.Models.Views;
using Mivalor.Droid.Views.Discovery;
using Mivalor.ViewControllers.Discovery;
using Mivalor.Logic.DataLogic.SearchLogic;
using Android.Views;
using Mivalor.Logic.DataLogic.DiscoveryLogic;
using Android.App;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DataLogic.RadioLogic;
using Mivalor.Logic.DataLogic.PodcastLogic;
using Mivalor.Logic.DataLogic.MusicDiscoveryLogic;
using Mivalor.Logic.DataLogic.TuneMojis;
using Bellalix.Models.Server.TuneMojis;
using Android.Content;

namespace Mivalor.Droid.ViewControllers.Discovery
{
    public class DiscoveryViewController : Android.Support.V4.App.Fragment, IDiscoveryViewController
    {
        #region Properties
        private readonly IDataManager dataManager;
        /// <summary>
        /// Built in OnCreateView around discoveryView; OnNextPage resets its IsLoading once a page
        /// has been appended.
        /// </summary>
        private DiscoveryOnScrollListener scrollListener;
        private IDiscoveryLogic discoveryLogic;
        private IRadioLogic radioLogic;
        private IPodcastLogic podcastLogic;
        private IMusicDiscoveryLogic musicLogic;
        private ITuneMojisLogic tuneMojisLogic;

        protected readonly ISearchManager searchManager;
        protected readonly ICategoriesManager categoriesManager;
        protected View view;
        protected DiscoveryView discoveryView;
        /// <summary>
        /// Null until the first bottom-of-list event; every later event cancels the previous source
        /// before replacing it, so only the newest GetMoreResults request holds a live token.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        #endregion

        #region Constructor
        /// <summary>
        /// Only stores the dependencies; no view work happens until OnCreateView.
        /// </summary>
        public DiscoveryViewController(IDataManager dataManager, ISearchManager searchManager, ICategoriesManager categoriesManager, IDiscoveryLogic discoveryLogic, IRadioLogic radioLogic, IPodcastLogic podcastLogic, ITuneMojisLogic tuneMojisLogic, IMusicDiscoveryLogic musicLogic)
        {
            this.dataManager = dataManager;
            this.searchManager = searchManager;
            this.categoriesManager = categoriesManager;
            this.discoveryLogic = discoveryLogic;
            this.radioLogic = radioLogic;
            this.podcastLogic = podcastLogic;
            this.tuneMojisLogic = tuneMojisLogic;
            this.musicLogic = musicLogic;
        }
        #endregion

        #region View lifecycle
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            this.view = inflater.Inflate(Resource.Layout.MainDiscovery, container, false);

            this.discoveryView = new DiscoveryView(this.view);
            // The listener is given the view, so discoveryView must exist before it is created.
            this.scrollListener = new DiscoveryOnScrollListener(this.discoveryView);
            this.discoveryView.AddScrollListener(this.scrollListener);

            return this.view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The first load always uses the social category, whatever filter the view starts
            // with.
            LoadDiscoverySocialData();
        }

        public override void OnPause()
        {
            // Removes the pending result handler too, so a result that arrives while paused is not
            // written into this view.
            this.UnsubscribeAllEvents();
            var inputMethodManager = (InputMethodManager)((Context)DroidApplication.currentActivity).GetSystemService(Context.InputMethodService);
            base.OnPause();
        }

        public override void OnResume()
        {
            // Pairs with UnsubscribeAllEvents in OnPause; without that pairing each resume would
            // add another copy of every handler.
            this.SubscribeEvents();
            // A visible progress bar means a load was still waiting when the fragment paused, and
            // OnPause removed its handler, so the load is repeated for the current filter.
            if (this.discoveryView.ProgressBar.Visibility == ViewStates.Visible)
            {
                OnUpdateChannels(this.discoveryView, EventArgs.Empty);
            }
            base.OnResume();
        }
        #endregion

        #region Specific Methods
        /// <summary>
        /// sender must be a DiscoveryView, since the cast throws otherwise. Pending result handlers
        /// are dropped first, so a late result for the previous filter cannot overwrite the new
        /// one. Any filter other than the four tested here falls through to music.
        /// </summary>
        protected void OnUpdateChannels(object sender, EventArgs e)
        {
            UnsubscribeDiscoveryResultEvents();
            if (((DiscoveryView)sender).FilterSelected == SelectedFilterType.Social)
            {
                LoadDiscoverySocialData();
            }
            else if (((DiscoveryView)sender).FilterSelected == SelectedFilterType.Radio)
            {
                LoadDiscoveryRadioData();
            }
            else if (((DiscoveryView)sender).FilterSelected == SelectedFilterType.Podcast)
            {
                LoadDiscoveryPodcastData();
            }
            else if (((DiscoveryView)sender).FilterSelected == SelectedFilterType.Tunemoji)
            {
                LoadDiscoveryTuneMojisData();
            }
            else
            {
                LoadDiscoveryMusicData();
            }
        }

        /// <summary>
        /// Replaces the whole list with the search result's channels on the current activity's UI
        /// thread.
        /// </summary>
        private void OnSearchResult(object sender, DiscoverySearch discoverySearch)
        {
            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                discoveryView.LoadAllChannels(discoverySearch.Channels);
            });
        }

        /// <summary>
        /// Does nothing when no view has focus, because the window token is taken from the focused
        /// view.
        /// </summary>
        private void HideKeyboard()
        {
            if (((Activity)DroidApplication.currentActivity).CurrentFocus != null)
            {
                var inputMethodManager = (InputMethodManager)((Context)DroidApplication.currentActivity).GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(((Activity)DroidApplication.currentActivity).CurrentFocus.WindowToken, HideSoftInputFlags.None);
            }
        }

        /// <summary>
        /// Each bottom-of-list event cancels the token of the previous request before starting a
        /// new one.
        /// </summary>
        private void ScrollBottomReached(object sender, EventArgs e)
        {
            if (cancellationTokenSource == null)
            {
                cancellationTokenSource = new CancellationTokenSource();
            }
            else
            {
                cancellationTokenSource.Cancel();
                cancellationTokenSource = new CancellationTokenSource();
            }

            CancellationToken cancellationToken = cancellationTokenSource.Token;
            // The music filter does not page, but the token is still replaced and the previous one
            // cancelled.
            if (this.discoveryView.FilterSelected != SelectedFilterType.Music)
                this.searchManager.GetMoreResults(cancellationToken);
        }

        /// <summary>
        /// Clearing IsLoading after the append lets the scroll listener report the bottom again for
        /// the next page.
        /// </summary>
        private void OnNextPage(object sender, IList<Channel> newChannels)
        {
            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                this.discoveryView.LoadMoreChannels(newChannels);
                this.scrollListener.IsLoading = false;
            });
        }

        /// <summary>
        /// Each result handler detaches itself after its first result, so one load fills the view
        /// once, and then sets that category's flag.
        /// </summary>
        private void OnDiscoverySocialResult(object sender, IDictionary<string,IList<Channel>> discoveryElement)
        {
            discoveryView.LoadAllChannels(discoveryElement);
            discoveryLogic.OnChannelsDiscovery -= OnDiscoverySocialResult;
            DroidApplication.loadServerDiscoverySocialFlag = true;
        }

        private void OnDiscoveryRadioResult(object sender, IDictionary<string,IList<Channel>> discoveryElement)
        {
            discoveryView.LoadAllChannels(discoveryElement);
            radioLogic.OnDiscoveryRadio -= OnDiscoveryRadioResult;
            DroidApplication.loadServerDiscoveryRadioFlag = true;
        }

        private void OnDiscoveryPodcastResult(object sender, IDictionary<string,IList<Channel>> discoveryElement)
        {
            discoveryView.LoadAllChannels(discoveryElement);
            podcastLogic.OnDiscoveryPodcast -= OnDiscoveryPodcastResult;
            DroidApplication.loadServerDiscoveryPodcastFlag = true;
        }

        private void OnDiscoveryTuneMojisResult(object sender, IDictionary<string, IList<TuneMoji>> discoveryElement)
        {
            discoveryView.LoadAllChannels(discoveryElement);
            tuneMojisLogic.OnTuneMojisRetrievedDiscovery -= OnDiscoveryTuneMojisResult;
            DroidApplication.loadServerDiscoveryTunemojisFlag = true;
        }

        private void OnDiscoveryMusicResult(object sender, IList<Channel> discoveryElement)
        {
            discoveryView.LoadAllChannels(discoveryElement);
            musicLogic.OnMusicDiscovery -= OnDiscoveryMusicResult;
            DroidApplication.loadServerDiscoveryMusicFlag = true;
        }

        /// <summary>
        /// Maps the view's filter to a channel type. Any value not listed maps to Social.
        /// </summary>
        private ChannelType GetChannelType()
        {
            switch (this.discoveryView.FilterSelected)
            {
                case SelectedFilterType.Social:
                    return ChannelType.Social;
                case SelectedFilterType.Music:
                    return ChannelType.Music;
                case SelectedFilterType.Radio:
                    return ChannelType.Radio;
                case SelectedFilterType.Podcast:
                    return ChannelType.Podcast;
                case SelectedFilterType.Tunemoji:
                    return ChannelType.Tunemoji;
                default:
                    return ChannelType.Social;
            }
        }

        /// <summary>
        /// Example: cached social channels are shown at once and the social flag ends true. With
        /// none cached, the handler waits and the progress bar shows, leaving the flag to
        /// OnDiscoverySocialResult. In both cases the other four flags are cleared.
        /// </summary>
        private void LoadDiscoverySocialData()
        {
            if (discoveryLogic.DiscoverySocial.Any())
            {
                // The flag ends true either way; the test only skips a repeated write.
                if (!DroidApplication.loadServerDiscoverySocialFlag)
                {
                    DroidApplication.loadServerDiscoverySocialFlag = true;
                }
                discoveryView.LoadAllChannels(discoveryLogic.DiscoverySocial);
            }
            else
            {
                discoveryLogic.OnChannelsDiscovery += OnDiscoverySocialResult;
                discoveryView.ProgressBar.Visibility = ViewStates.Visible;
            }

            DroidApplication.loadServerDiscoveryMusicFlag = false;
            DroidApplication.loadServerDiscoveryRadioFlag = false;
            DroidApplication.loadServerDiscoveryPodcastFlag = false;
            DroidApplication.loadServerDiscoveryTunemojisFlag = false;
        }

        /// <summary>
        /// Same pattern as the social load, using radioLogic and its flag.
        /// </summary>
        private void LoadDiscoveryRadioData()
        {
            if (radioLogic.DiscoveryRadio.Any())
            {
                if (!DroidApplication.loadServerDiscoveryRadioFlag)
                {
                    DroidApplication.loadServerDiscoveryRadioFlag = true;
                }
                discoveryView.LoadAllChannels(radioLogic.DiscoveryRadio);
            }
            else
            {
                discoveryView.ProgressBar.Visibility = ViewStates.Visible;
                radioLogic.OnDiscoveryRadio += OnDiscoveryRadioResult;
            }

            DroidApplication.loadServerDiscoverySocialFlag = false;
            DroidApplication.loadServerDiscoveryMusicFlag = false;
            DroidApplication.loadServerDiscoveryPodcastFlag = false;
            DroidApplication.loadServerDiscoveryTunemojisFlag = false;
        }

        private void LoadDiscoveryPodcastData()
        {
            if (podcastLogic.DiscoveryPodcast.Any())
            {
                if (!DroidApplication.loadServerDiscoveryPodcastFlag)
                {
                    DroidApplication.loadServerDiscoveryPodcastFlag = true;
                }
                discoveryView.LoadAllChannels(podcastLogic.DiscoveryPodcast);
            }
            else
            {
                discoveryView.ProgressBar.Visibility = ViewStates.Visible;
                podcastLogic.OnDiscoveryPodcast += OnDiscoveryPodcastResult;
            }

            DroidApplication.loadServerDiscoverySocialFlag = false;
            DroidApplication.loadServerDiscoveryRadioFlag = false;
            DroidApplication.loadServerDiscoveryMusicFlag = false;
            DroidApplication.loadServerDiscoveryTunemojisFlag = false;
        }

        /// <summary>
        /// Unlike the other loads, a cached dictionary whose flag is still false triggers a server
        /// reload while the cached entries are shown.
        /// </summary>
        private void LoadDiscoveryTuneMojisData()
        {
            if (tuneMojisLogic.TuneMojisDictionary.Any())
            {
                if (!DroidApplication.loadServerDiscoveryTunemojisFlag)
                {
                    tuneMojisLogic.LoadServerTuneMojisDiscovery();
                    DroidApplication.loadServerDiscoveryTunemojisFlag = true;
                }
                discoveryView.LoadAllChannels(tuneMojisLogic.TuneMojisDictionary);
            }
            else
            {
                discoveryView.ProgressBar.Visibility = ViewStates.Visible;
                // The handler is attached before the request starts, so a result raised during the
                // call still reaches it.
                tuneMojisLogic.OnTuneMojisRetrievedDiscovery += OnDiscoveryTuneMojisResult;
                tuneMojisLogic.LoadServerTuneMojisDiscovery();
            }

            DroidApplication.loadServerDiscoverySocialFlag = false;
            DroidApplication.loadServerDiscoveryRadioFlag = false;
            DroidApplication.loadServerDiscoveryMusicFlag = false;
            DroidApplication.loadServerDiscoveryPodcastFlag = false;
        }

        /// <summary>
        /// Same pattern as the social load, using musicLogic and its flag.
        /// </summary>
        private void LoadDiscoveryMusicData()
        {
            if (musicLogic.MusicDiscovery.Any())
            {
                if (!DroidApplication.loadServerDiscoveryMusicFlag)
                {
                    DroidApplication.loadServerDiscoveryMusicFlag = true;
                }
                discoveryView.LoadAllChannels(musicLogic.MusicDiscovery);
            }
            else
            {
                discoveryView.ProgressBar.Visibility = ViewStates.Visible;
                musicLogic.OnMusicDiscovery += OnDiscoveryMusicResult;
            }

            DroidApplication.loadServerDiscoverySocialFlag = false;
            DroidApplication.loadServerDiscoveryRadioFlag = false;
            DroidApplication.loadServerDiscoveryPodcastFlag = false;
            DroidApplication.loadServerDiscoveryTunemojisFlag = false;
        }

        #endregion

        #region Event Handlers
        private void SubscribeEvents()
        {
            this.scrollListener.OnBottomReached += this.ScrollBottomReached;
            this.searchManager.OnNextPage += this.OnNextPage;
            // A list tap and a search tap both reload channels for the view's current filter.
            this.discoveryView.OnSearchListTap += OnUpdateChannels;
            this.discoveryView.OnSearchTap += OnUpdateChannels;
        }

        private void UnsubscribeAllEvents()
        {
            this.scrollListener.OnBottomReached -= this.ScrollBottomReached;
            this.searchManager.OnNextPage -= this.OnNextPage;
            this.discoveryView.OnSearchListTap -= OnUpdateChannels;
            this.discoveryView.OnSearchTap -= OnUpdateChannels;
            this.UnsubscribeDiscoveryResultEvents();
        }

        /// <summary>
        /// Detaches all five result handlers at once, whichever one the last load attached.
        /// </summary>
        private void UnsubscribeDiscoveryResultEvents()
        {
            this.discoveryLogic.OnChannelsDiscovery -= this.OnDiscoverySocialResult;
            this.radioLogic.OnDiscoveryRadio -= this.OnDiscoveryRadioResult;
            this.podcastLogic.OnDiscoveryPodcast -= this.OnDiscoveryPodcastResult;
            this.tuneMojisLogic.OnTuneMojisRetrievedDiscovery -= this.OnDiscoveryTuneMojisResult;
            this.musicLogic.OnMusicDiscovery -= this.OnDiscoveryMusicResult;
        }

        #endregion
    }
}
