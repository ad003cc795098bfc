/*
 * Hosts the search screen as an Android fragment. OnCreateView builds the SearchView and a scroll
 * listener, OnStart routes the view's events to the handlers below, and OnStop removes every
 * subscription again. Each search cancels the previous token source, starts the searchManager call
 * that matches the selected filter, and subscribes OnSearchResult for a single callback. For the
 * Social, Radio and Podcast filters, reaching the bottom of the list asks the manager for the next
 * page, which OnNextPage appends. Changing the filter drops these pending subscriptions and
 * cancels outstanding work, and every view update is run on the UI thread of
 * DroidApplication.currentActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Views.InputMethods;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Predictive;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Mivalor.Droid.Views.Discovery;
using Mivalor.Droid.Views.Search;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DataLogic.SearchLogic;
using Mivalor.ViewControllers.Search;

namespace Mivalor.Droid.ViewControllers.Search {
    public class SearchViewController : Fragment, ISearchViewController {
        private readonly IDataManager dataManager;
        private readonly ISearchManager searchManager;
        private readonly ICategoriesManager categoriesManager;
        private readonly ILocalize localizeServices;
        private readonly IUserDialogs userDialog;

        View view;
        SearchView searchView;
        /// <summary>
        /// Supplies the cached predictive lists used both for autocomplete and for choosing the
        /// item that narrows a Music, Radio or Podcast search.
        /// </summary>
        private ICacheLogicManager cacheLogicManager;
        /// <summary>
        /// Created in OnCreateView and shared by both search paths: searches turn its scroll
        /// listening on or off, and OnNextPage clears its loading flag.
        /// </summary>
        private SearchOnScrollListener scrollListener;
        /// <summary>
        /// Shared by OnSearchChannels and ScrollBottomReached; each of them cancels the current
        /// source and replaces it, so only the most recent request keeps a live token.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Passed as the first argument to userDialog.Alert when a search returns no channels,
        /// tracks or tunemojis.
        /// </summary>
        private double durationNoResultsFoundInSearch = 1500f;

        public SearchViewController (
            IDataManager dataManager,
            ISearchManager searchManager,
            ICategoriesManager categoriesManager,
            ICacheLogicManager cacheLogicManager,
            ILocalize localizeServices,
            IUserDialogs userDialog)
        {
            this.dataManager = dataManager;
            this.searchManager = searchManager;
            this.categoriesManager = categoriesManager;
            this.cacheLogicManager = cacheLogicManager;
            this.localizeServices = localizeServices;
            this.userDialog = userDialog;
        }

        /// <summary>
        /// The scroll listener is attached here but gets no bottom-reached handler until a paging
        /// search subscribes ScrollBottomReached.
        /// </summary>
        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate (Resource.Layout.MainSearch, container, false);
            searchView = new SearchView (view);
            scrollListener = new SearchOnScrollListener (searchView);
            searchView.AddScrollListener (scrollListener);
            return view;
        }

        public override void OnViewCreated (View view, Bundle savedInstanceState)
        {
            base.OnViewCreated (view, savedInstanceState);
        }

        /// <summary>
        /// Three different view events (category search, list tap and search tap) all lead to the
        /// same OnSearchChannels handler.
        /// </summary>
        public override void OnStart ()
        {
            base.OnStart ();
            searchView.OnGetCategoryList += OnPredictiveSearch;
            searchView.OnGetAllCategories += GetAllCategories;
            searchView.OnCategorySearch += OnSearchChannels;
            searchView.OnSearchListTap += OnSearchChannels;
            searchView.OnSearchTap += OnSearchChannels;
            searchView.OnFilterChanged += OnFilterChanged;
        }

        /// <summary>
        /// Besides the view events from OnStart, this also removes the searchManager and
        /// scrollListener handlers added during searches; removing a handler that is not subscribed
        /// does nothing in C#.
        /// </summary>
        public override void OnStop ()
        {
            scrollListener.OnBottomReached -= ScrollBottomReached;
            searchManager.OnNextPage -= OnNextPage;
            searchView.OnGetCategoryList -= OnPredictiveSearch;
            searchView.OnGetAllCategories -= GetAllCategories;
            searchView.OnCategorySearch -= OnSearchChannels;
            searchManager.OnDiscoverySearch -= OnSearchResult;
            searchView.OnSearchListTap -= OnSearchChannels;
            searchView.OnSearchTap -= OnSearchChannels;
            searchView.OnFilterChanged -= OnFilterChanged;
            base.OnStop ();
        }

        public override void OnDestroyView ()
        {
            searchView.StopView ();
            base.OnDestroyView ();
        }

        public override void OnPause ()
        {
            var imm = (InputMethodManager) DroidApplication.currentActivity.GetSystemService (Context.InputMethodService);
            base.OnPause ();
        }

        /// <summary>
        /// Uses the currently selected category text as the query and shows the names of the
        /// matching categories as suggestions.
        /// </summary>
        void OnPredictiveSearch (object sender, EventArgs e)
        {
            var categoriesArrayList = searchManager.PredictiveCategory (searchView.CategorySelected).Select (c => c.Name).ToArray ();
            searchView.FillAutocompleteList (categoriesArrayList);
        }

        /// <summary>
        /// Chooses the cached list for the given filter; Tunemoji items contribute their Title, all
        /// others their Name.
        /// </summary>
        private void GetAllCategories (object sender, SelectedFilterType filterSelected)
        {
            var categoriesStrings = new string[] { };
            switch (filterSelected) {
            case SelectedFilterType.Social:
                categoriesStrings = cacheLogicManager.GetPredictiveCategoryItems ().Select (p => p.Name).ToArray ();
                break;

            case SelectedFilterType.Music:
                categoriesStrings = cacheLogicManager.GetPredictiveMusicItems ().Select (p => p.Name).ToArray ();
                break;

            case SelectedFilterType.Radio:
                categoriesStrings = cacheLogicManager.GetPredictiveRadioItems ().Select (p => p.Name).ToArray ();
                break;

            case SelectedFilterType.Podcast:
                categoriesStrings = cacheLogicManager.GetPredictivePodcastItems ().Select (p => p.Name).ToArray ();
                break;

            case SelectedFilterType.Tunemoji:
                categoriesStrings = cacheLogicManager.GetPredictiveTunemojiItems ().Select (p => p.Title).ToArray ();
                break;
            }

            // An empty list, or a filter not handled above, leaves the current autocomplete list
            // unchanged.
            if (categoriesStrings.Any ()) {
                searchView.FillAutocompleteList (categoriesStrings);
            }
        }

        /// <summary>
        /// The search text and channel type are read here, but the lambdas read the
        /// cancellationTokenSource field only when they run on the UI thread.
        /// </summary>
        private void OnSearchChannels (object sender, EventArgs e)
        {
            var TextToSearch = searchView.TextToSearch;
            var channelType = GetChannelType ();
            // Cancelling before replacing means an earlier search still in progress receives a
            // cancelled token.
            if (cancellationTokenSource == null) {
                cancellationTokenSource = new CancellationTokenSource ();
            } else {
                cancellationTokenSource.Cancel ();
                cancellationTokenSource = new CancellationTokenSource ();
            }

            switch (searchView.FilterSelected) {
            case SelectedFilterType.Social:
                // Stays null when no category is selected or categoriesManager has no categories
                // loaded yet; a name with no match also gives null.
                Category category = null;
                if (searchView.CategorySelected != string.Empty && categoriesManager.Categories != null) {
                    category = categoriesManager.Categories.FirstOrDefault (c => c.Name == searchView.CategorySelected);
                }

                DroidApplication.currentActivity.RunOnUiThread (() => {
                    scrollListener.SetListeningScroll (true);
                    // Removing before adding keeps exactly one subscription when the user searches
                    // several times in a row.
                    searchManager.OnDiscoverySearch -= OnSearchResult;
                    searchManager.OnDiscoverySearch += OnSearchResult;
                    scrollListener.OnBottomReached -= ScrollBottomReached;
                    scrollListener.OnBottomReached += ScrollBottomReached;

                    searchManager.SearchChannelsAndMagazines (TextToSearch, cancellationTokenSource.Token, category, channelType);
                });
                break;

            // Music turns off scroll listening and does not subscribe ScrollBottomReached, so
            // Music results never request more pages.
            case SelectedFilterType.Music:
                PredictiveItemMusic musicItem = null;
                if (searchView.CategorySelected != string.Empty) {
                    musicItem = cacheLogicManager.GetPredictiveMusicItems (searchView.CategorySelected).FirstOrDefault ();
                }

                DroidApplication.currentActivity.RunOnUiThread (() => {
                    scrollListener.SetListeningScroll (false);
                    searchManager.OnDiscoverySearch -= OnSearchResult;
                    searchManager.OnDiscoverySearch += OnSearchResult;
                    searchManager.SearchMusic (TextToSearch, cancellationTokenSource.Token, musicItem, channelType);
                });
                break;

            case SelectedFilterType.Radio:
                // Radio and Podcast both call SearchChannel and differ only in which cached
                // predictive list supplies the item.
                PredictiveItemRadioPodcast radioItem = null;
                if (searchView.CategorySelected != string.Empty) {
                    radioItem = cacheLogicManager.GetPredictiveRadioItems (searchView.CategorySelected).FirstOrDefault ();
                }

                DroidApplication.currentActivity.RunOnUiThread (() => {
                    scrollListener.SetListeningScroll (true);
                    searchManager.OnDiscoverySearch -= OnSearchResult;
                    searchManager.OnDiscoverySearch += OnSearchResult;
                    scrollListener.OnBottomReached -= ScrollBottomReached;
                    scrollListener.OnBottomReached += ScrollBottomReached;
                    searchManager.SearchChannel (TextToSearch, cancellationTokenSource.Token, radioItem, channelType);
                });
                break;

            case SelectedFilterType.Podcast:
                PredictiveItemRadioPodcast podcastItem = null;
                if (searchView.CategorySelected != string.Empty) {
                    podcastItem = cacheLogicManager.GetPredictivePodcastItems (searchView.CategorySelected).FirstOrDefault ();
                }

                DroidApplication.currentActivity.RunOnUiThread (() => {
                    scrollListener.SetListeningScroll (true);
                    searchManager.OnDiscoverySearch -= OnSearchResult;
                    searchManager.OnDiscoverySearch += OnSearchResult;
                    scrollListener.OnBottomReached -= ScrollBottomReached;
                    scrollListener.OnBottomReached += ScrollBottomReached;
                    searchManager.SearchChannel (TextToSearch, cancellationTokenSource.Token, podcastItem, channelType);
                });
                break;

            // The Tunemoji search passes only the text and token to the manager; like Music, it
            // does not page.
            case SelectedFilterType.Tunemoji:
                if (searchView.CategorySelected != string.Empty) {
                    var tunemojiItem = cacheLogicManager.GetPredictiveTunemojiItems(searchView.CategorySelected).FirstOrDefault();
                }

                DroidApplication.currentActivity.RunOnUiThread (() => {
                    scrollListener.SetListeningScroll (false);
                    searchManager.OnDiscoverySearch -= OnSearchResult;
                    searchManager.OnDiscoverySearch += OnSearchResult;
                    searchManager.SearchTunemoji (TextToSearch, cancellationTokenSource.Token);
                });
                break;
            }

            HideKeyboard ();
        }

        /// <summary>
        /// Removes itself first, so each search delivers one result to the view. Because
        /// OnFilterChanged also removes this handler, the FilterSelected read here matches the
        /// filter the search was started with.
        /// </summary>
        void OnSearchResult (object sender, Bellalix.Models.Views.DiscoverySearch discoverySearch)
        {
            DroidApplication.currentActivity.RunOnUiThread (() => {
                searchManager.OnDiscoverySearch -= OnSearchResult;
                // A result counts as empty only when all three collections are empty; in that case
                // the progress bar is stopped and the localized "SearchNoValueFound" text is shown
                // as an alert.
                if (discoverySearch.Channels.Count () == 0 && discoverySearch.MusicTracks.Count () == 0 && discoverySearch.Tunemojis.Count () == 0) {
                    searchView.StopProgressBar ();
                    var message = localizeServices.GetString ("SearchNoValueFound");
                    userDialog.Alert (durationNoResultsFoundInSearch, message);
                    return;
                }

                if (searchView.FilterSelected == SelectedFilterType.Tunemoji) {
                    searchView.LoadAllChannels (discoverySearch.Tunemojis);
                    return;
                }

                // Only Music shows tracks alongside channels; Social, Radio and Podcast show
                // channels only.
                if (searchView.FilterSelected == SelectedFilterType.Music) {
                    searchView.LoadAllChannels (discoverySearch.Channels, discoverySearch.MusicTracks);
                } else {
                    searchView.LoadAllChannels (discoverySearch.Channels);
                }
            });
        }

        /// <summary>
        /// Needs the window token of the focused view, so it does nothing when no view has focus.
        /// </summary>
        private void HideKeyboard ()
        {
            if (DroidApplication.currentActivity.CurrentFocus != null) {
                var hideKeyboard = (InputMethodManager) DroidApplication.currentActivity.GetSystemService (Context.InputMethodService);
                hideKeyboard.HideSoftInputFromWindow (DroidApplication.currentActivity.CurrentFocus.WindowToken, 0);
            }
        }

        /// <summary>
        /// Starts a new token source, which also cancels a first-page search that has not finished,
        /// then waits for a single OnNextPage callback.
        /// </summary>
        private void ScrollBottomReached (object sender, EventArgs e)
        {
            if (cancellationTokenSource == null) {
                cancellationTokenSource = new CancellationTokenSource ();
            } else {
                cancellationTokenSource.Cancel ();
                cancellationTokenSource = new CancellationTokenSource ();
            }

            searchManager.OnNextPage += OnNextPage;
            searchManager.GetMoreResults (cancellationTokenSource.Token);
        }

        /// <summary>
        /// Removes itself after appending the page, and clears the listener's IsLoading flag so
        /// that a later bottom-reached event can request another page.
        /// </summary>
        private void OnNextPage (object sender, IList<Channel> newChannels)
        {
            DroidApplication.currentActivity.RunOnUiThread (() => {
                searchManager.OnNextPage -= OnNextPage;
                searchView.LoadMoreChannels (newChannels);
                scrollListener.IsLoading = false;
            });
        }

        /// <summary>
        /// Drops every pending result, page and bottom-reached subscription and cancels the current
        /// token, so results for the old filter never reach the view; the next search subscribes
        /// again.
        /// </summary>
        private void OnFilterChanged (object sender, EventArgs e)
        {
            searchManager.OnNextPage -= OnNextPage;
            searchManager.OnDiscoverySearch -= OnSearchResult;
            scrollListener.OnBottomReached -= ScrollBottomReached;
            cancellationTokenSource?.Cancel ();
        }

        /// <summary>
        /// Maps each filter to the ChannelType of the same name; any other value falls back to
        /// Social.
        /// </summary>
        private ChannelType GetChannelType ()
        {
            switch (searchView.FilterSelected) {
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
    }
}
