/*
 * Android fragment for searching channels, radio stations and podcasts by text and an optional
 * category chosen from autocomplete. A search starts in OnSearchChannels and its result comes back
 * through searchManager.OnDiscoverySearch. Reaching the bottom of the list asks for the next page,
 * which comes back through OnNextPage. View events are attached in OnStart and removed in OnStop.
 * The result, page and bottom-reached handlers are attached per request and removed when results
 * arrive, the filter changes or the fragment stops. One CancellationTokenSource is shared by
 * searches and page requests, and each new request cancels the previous one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using SelvaVik.Droid.Views.Search;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Predictive;
using Bellalix.Models.Views;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Mivalor.Droid.Views.Discovery;
using Mivalor.Droid.Views.Search;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DataLogic.SearchLogic;
using Mivalor.ViewControllers.Search;

namespace SelvaVik.Droid.ViewControllers.Search
{
    /// <summary>
    /// The view and scroll listener are created in OnCreateView, and the event wiring in OnStart
    /// and OnSearchChannels depends on them.
    /// </summary>
    public class SearchSelvaVikViewController : Android.Support.V4.App.Fragment, ISearchViewController
    {
        private readonly IDataManager dataManager;
        private readonly ISearchManager searchManager;
        private readonly ICategoriesManager categoriesManager;
        private readonly ILocalize localizeServices;
        private readonly IUserDialogs userDialog;
        private View view;
        private SearchSelvaVikView searchView;
        private ICacheLogicManager cacheLogicManager;
        /// <summary>
        /// Passed as the first argument to userDialog.Alert when a search finds nothing.
        /// </summary>
        private double durationNoResultsFoundInSearch = 1500;
        private SearchOnScrollListener scrollListener;
        /// <summary>
        /// Starts as null, so the first search or page request has nothing to cancel.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = null;

        public SearchSelvaVikViewController(IDataManager dataManager, ISearchManager searchManager, ICategoriesManager categoriesManager,
                  ICacheLogicManager cacheLogicManager, ILocalize localizeServices, IUserDialogs userDialog) 
        {
            this.dataManager = dataManager;
            this.searchManager = searchManager;
            this.categoriesManager = categoriesManager;
            this.cacheLogicManager = cacheLogicManager;
            this.localizeServices = localizeServices;
            this.userDialog = userDialog;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The layout is inflated without attaching it to the container. The scroll listener
            // wraps the same search view and is registered with it, so it can raise
            // OnBottomReached.
            this.view = inflater.Inflate(Resource.Layout.SearchSelvaVikView, container, false);
            this.searchView = new SearchSelvaVikView(view);
            this.scrollListener = new SearchOnScrollListener((ISearchView)this.searchView);
            this.searchView.AddScrollListener(this.scrollListener);
            return this.view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }

        /// <summary>
        /// Only the view's events are attached here. The bottom-reached, page and search-result
        /// handlers are attached per request in OnSearchChannels and ScrollBottomReached.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            this.searchView.OnGetCategoryList += this.OnPredictiveSearch;
            this.searchView.OnGetAllCategories += this.GetAllCategories;
            this.searchView.OnCategorySearch += this.OnSearchChannels;
            this.searchView.OnSearchListTap += this.OnSearchChannels;
            this.searchView.OnSearchTap += this.OnSearchChannels;
            this.searchView.OnFilterChanged += this.OnFilterChanged;
        }

        /// <summary>
        /// The per-request handlers are removed here as well, so results or pages that arrive after
        /// the stop no longer reach this fragment.
        /// </summary>
        public override void OnStop()
        {
            this.scrollListener.OnBottomReached -= this.ScrollBottomReached;
            this.searchManager.OnNextPage -= this.OnNextPage;
            this.searchView.OnGetCategoryList -= this.OnPredictiveSearch;
            this.searchView.OnGetAllCategories -= this.GetAllCategories;
            this.searchView.OnCategorySearch -= this.OnSearchChannels;
            this.searchManager.OnDiscoverySearch -= this.OnSearchResult;
            this.searchView.OnSearchListTap -= this.OnSearchChannels;
            this.searchView.OnSearchTap -= this.OnSearchChannels;
            this.searchView.OnFilterChanged -= this.OnFilterChanged;
            base.OnStop();
        }

        public override void OnDestroyView()
        {
            // The search view is stopped while it still exists, before the base class tears down
            // the fragment's view.
            this.searchView.StopView();
            base.OnDestroyView();
        }

        public override void OnPause()
        {
            InputMethodManager inputManager = (InputMethodManager)Mivalor.Droid.DroidApplication.currentActivity.GetSystemService(global::Android.App.Activity.InputMethodService);
            base.OnPause();
        }

        /// <summary>
        /// Asks the search manager for categories matching the current category text and fills the
        /// autocomplete list with their names.
        /// </summary>
        private void OnPredictiveSearch(object sender, EventArgs e)
        {
            var matches = this.searchManager.PredictiveCategory(searchView.CategorySelected);
            string[] collectors = matches.Select(c => c.Name).ToArray();
            this.searchView.FillAutocompleteList (collectors);
        }

        /// <summary>
        /// Loads every cached name for the chosen filter. For filters without a case the array
        /// stays empty and the autocomplete list is left as it was.
        /// </summary>
        private void GetAllCategories(object sender, SelectedFilterType filterSelected)
        {
            string[] items = new string[] { };
            switch (filterSelected)
            {
                case SelectedFilterType.Channel:               
                    var allcategories = cacheLogicManager.GetPredictiveCategoryItems();
                    items = allcategories.Select(p => p.Name).ToArray();
                    break;
                case SelectedFilterType.Radio:
                    var radioItems = cacheLogicManager.GetPredictiveRadioItems();
                    items = radioItems.Select(p => p.Name).ToArray();
                    break;
                case SelectedFilterType.Podcast:
                    var podcastItems = cacheLogicManager.GetPredictivePodcastItems();
                    items = podcastItems.Select(p => p.Name).ToArray();
                    break;
            }
            if (items.Any())
            {
                this.searchView.FillAutocompleteList(items);
            }
        }

        /// <summary>
        /// The text and channel type are read before anything is cancelled. Magazine and Music have
        /// no case in the switch below, so for them the previous request is cancelled but no new
        /// search starts.
        /// </summary>
        private void OnSearchChannels(object sender, EventArgs e)
        {
            var TextToSearch = this.searchView.TextToSearch;
            var channelType = this.GetChannelType();
            // The handlers are detached here and re-attached inside the UI-thread lambda. This
            // keeps exactly one subscription each, however many times the user searches.
            this.searchManager.OnDiscoverySearch -= this.OnSearchResult;
            this.scrollListener.OnBottomReached -= this.ScrollBottomReached;
            if (this.cancellationTokenSource == null)
            {
                this.cancellationTokenSource = new CancellationTokenSource();
            }
            else
            {
                this.cancellationTokenSource.Cancel();
                this.cancellationTokenSource = new CancellationTokenSource();
            }

            switch (this.searchView.FilterSelected)
            {
                case SelectedFilterType.Channel:
                    Bellalix.Models.Server.Channels.Category categorySelected = null;
                    // The category is matched by exact name. An empty selection or a null category
                    // list leaves categorySelected null, and the search runs without a category.
                    if (this.searchView.CategorySelected != string.Empty && this.categoriesManager.Categories != null)
                    {
                        categorySelected = this.categoriesManager.Categories.FirstOrDefault(c => c.Name == this.searchView.CategorySelected);
                    }

                    // The lambda reads the cancellationTokenSource field when it runs, so it uses
                    // whichever source is current at that moment.
                    Mivalor.Droid.DroidApplication.currentActivity.RunOnUiThread(() =>
                    {
                        this.scrollListener.SetListeningScroll(true);
                        this.searchManager.OnDiscoverySearch += this.OnSearchResult;
                        this.scrollListener.OnBottomReached += this.ScrollBottomReached;
                        this.searchManager.SearchChannelsAndMagazines(TextToSearch, this.cancellationTokenSource.Token, categorySelected, channelType);
                    });
                    break;
                case SelectedFilterType.Radio:
                    PredictiveItemRadioPodcast radioItem = null;
                    if (this.searchView.CategorySelected != string.Empty)
                    {
                        // Takes the first cached radio item for the selected category, or null
                        // when none matches.
                        radioItem = this.cacheLogicManager.GetPredictiveRadioItems(this.searchView.CategorySelected).FirstOrDefault();
                    }
                    Mivalor.Droid.DroidApplication.currentActivity.RunOnUiThread(() =>
                    {
                        this.scrollListener.SetListeningScroll(true);
                        this.searchManager.OnDiscoverySearch += this.OnSearchResult;
                        this.scrollListener.OnBottomReached += this.ScrollBottomReached;
                        this.searchManager.SearchChannel(TextToSearch, this.cancellationTokenSource.Token, radioItem, channelType);
                    });
                    break;
                case SelectedFilterType.Podcast:
                    PredictiveItemRadioPodcast podcastItem = null;
                    if (this.searchView.CategorySelected != string.Empty)
                    {
                        // Takes the first cached podcast item for the selected category, or null
                        // when none matches.
                        podcastItem = this.cacheLogicManager.GetPredictivePodcastItems(this.searchView.CategorySelected).FirstOrDefault();
                    }
                    Mivalor.Droid.DroidApplication.currentActivity.RunOnUiThread(() =>
                    {
                        this.scrollListener.SetListeningScroll(true);
                        this.searchManager.OnDiscoverySearch += this.OnSearchResult;
                        this.scrollListener.OnBottomReached += this.ScrollBottomReached;
                        this.searchManager.SearchChannel(TextToSearch, this.cancellationTokenSource.Token, podcastItem, channelType);
                    });
                    break;
            }
            // The keyboard is hidden so that the result list is not covered.
            this.HideKeyboard();

        }
        private void OnSearchResult(object sender, DiscoverySearch discoverySearch)
        {
            // A result counts as empty only when channels, music tracks and tunemojis all have
            // zero items. In that case the progress bar stops and a localized alert is shown. The
            // handler stays subscribed for a later non-empty result.
            if (discoverySearch.Channels.Count() == 0 && discoverySearch.MusicTracks.Count() == 0 && discoverySearch.Tunemojis.Count() == 0)
            {
                this.searchView.StopProgressBar();

                string noResults = this.localizeServices.GetString("SearchNoValueFound");
                this.userDialog.Alert(this.durationNoResultsFoundInSearch, noResults, null);
                return;

            }
            Mivalor.Droid.DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                // The handler is removed on the UI thread in the same step that loads the
                // channels, so each search fills the list once.
                this.searchManager.OnDiscoverySearch -= this.OnSearchResult;
                this.searchView.LoadAllChannels(discoverySearch.Channels);
            });
        }
        private void HideKeyboard()
        {
            if (Mivalor.Droid.DroidApplication.currentActivity.CurrentFocus != null)
            {
                InputMethodManager inputManager = (InputMethodManager)Mivalor.Droid.DroidApplication.currentActivity.GetSystemService(global::Android.App.Activity.InputMethodService);
                inputManager.HideSoftInputFromWindow(Mivalor.Droid.DroidApplication.currentActivity.CurrentFocus.WindowToken, 0);
            }
        }

        /// <summary>
        /// Cancels any pending search or page request, attaches OnNextPage and asks for the next
        /// page. OnNextPage removes itself, so each request is delivered once.
        /// </summary>
        private void ScrollBottomReached(object sender, EventArgs e)
        {
            if (cancellationTokenSource == null)
            {
                this.cancellationTokenSource = new CancellationTokenSource();
            }
            else
            {
                cancellationTokenSource.Cancel();
                this.cancellationTokenSource = new CancellationTokenSource();
            }
            this.searchManager.OnNextPage += this.OnNextPage;
            this.searchManager.GetMoreResults(this.cancellationTokenSource.Token);
        }
        private void OnNextPage(object sender, IList<Channel> newChannels)
        {
            Mivalor.Droid.DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                // Detaching before loading keeps the page handler one-shot. Clearing IsLoading
                // afterwards lets the listener report the bottom again.
                this.searchManager.OnNextPage -= this.OnNextPage;
                this.searchView.LoadMoreChannels(newChannels);
                this.scrollListener.IsLoading = false;
            });
        }
        /// <summary>
        /// Drops every per-request handler and cancels the pending request, so results for the old
        /// filter are ignored. The source is not replaced here. The next search or page request
        /// cancels it again, which has no further effect on an already cancelled source, and then
        /// replaces it.
        /// </summary>
        private void OnFilterChanged(object sender, EventArgs e)
        {
            this.searchManager.OnNextPage -= this.OnNextPage;
            this.searchManager.OnDiscoverySearch -= this.OnSearchResult;
            this.scrollListener.OnBottomReached -= this.ScrollBottomReached;

            if (cancellationTokenSource != null)
                cancellationTokenSource.Cancel();
        }
        /// <summary>
        /// Maps each of the five filters to its channel type, for example Music to
        /// ChannelType.Music. Any other value falls back to Social.
        /// </summary>
        private ChannelType GetChannelType()
        {
            switch (this.searchView.FilterSelected)
            {
                case SelectedFilterType.Channel:
                    return ChannelType.Social;
                case SelectedFilterType.Magazine:
                    return ChannelType.Magazine;
                case SelectedFilterType.Radio:
                    return ChannelType.Radio;
                case SelectedFilterType.Podcast:
                    return ChannelType.Podcast;
                case SelectedFilterType.Music:
                    return ChannelType.Music;
                default:
                    return ChannelType.Social;
            }
        }
    }
}
