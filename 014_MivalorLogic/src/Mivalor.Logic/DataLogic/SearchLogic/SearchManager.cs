/*
 * Runs channel, magazine, radio/podcast, Tunemoji and music searches against the search
 * connection. Results come back through three events: OnUpdateSearch for a fresh channel search,
 * OnNextPage for later pages, and OnDiscoverySearch for the discovery searches. The text,
 * category, type and page of the current search are kept in fields, so GetMoreResults can repeat
 * the same query for the next page. Server records become Channel models through
 * ProcessRetrievedChannels, which also registers new channels in the shared DataStorage, and found
 * channels are stored there too. When offline, each search raises its event with an empty result
 * instead of calling the server. Load must supply the DataStorage first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.Predictive;
using Bellalix.Models.Views;
using Bellalix.ServerConnection.Managers;
using Bellalix.Services.Analytics;
using Bellalix.Utils.Factories;
using Bellalix.Utils.Tools;
using Category = Bellalix.Models.Server.Channels.Category;

namespace Mivalor.Logic.DataLogic.SearchLogic
{
    public class SearchManager : ISearchManager
    {
        private readonly INetworkChecker networkChecker;
        private readonly IConnectionSearchManager connectionSearchManager;
        private readonly IChannelFactory channelFactory;
        private readonly IAnalyticsManager analyticsManager;
        private readonly ICategoriesManager categoriesManager;
        private event EventHandler<IList<Channel>> updateSearch;
        private event EventHandler<IList<Channel>> nextPage;
        private event EventHandler<DiscoverySearch> discoverySearch;
        /// <summary>
        /// Query state for paging: SetUpNewSearch resets all of it, and GetMoreResults reads it
        /// back.
        /// </summary>
        private string currentTextSearch = string.Empty;
        private Category currentCategory;
        private ChannelType? currentChannelType;
        private DataStorage dataStorage;
        /// <summary>
        /// Set to 1 by SetUpNewSearch and incremented before each GetMoreResults request.
        /// </summary>
        private int currentPage = 1;
        /// <summary>
        /// Picks whether GetMoreResults pages through magazines or channels; the text-based
        /// SearchChannel sets it to false.
        /// </summary>
        private bool searchingMagazines;

        public SearchManager(INetworkChecker networkChecker, IConnectionSearchManager connectionSearchManager, IChannelFactory channelFactory, IAnalyticsManager analyticsManager, ICategoriesManager categoriesManager)
        {
            this.networkChecker = networkChecker;
            this.connectionSearchManager = connectionSearchManager;
            this.channelFactory = channelFactory;
            this.analyticsManager = analyticsManager;
            this.categoriesManager = categoriesManager;
        }

        public void Load(DataStorage dataStorage)
        {
            this.dataStorage = dataStorage;
        }

        /// <summary>
        /// Clears the text, category and type and sets the page back to 1; this also logs an empty
        /// search through analytics.
        /// </summary>
        public void Reset()
        {
            SetUpNewSearch(string.Empty, null, null);
        }

        /// <summary>
        /// Passes along the category of the previous search, so changing only the text keeps the
        /// search inside that category.
        /// </summary>
        public void SearchChannel(string text, CancellationToken cancellationToken, ChannelType? channelType = null)
        {
            SearchChannel(text, cancellationToken, currentCategory, channelType);
        }

        public void SearchChannel(string text, CancellationToken cancellationToken, Category category = null, ChannelType? channelType = null)
        {
            searchingMagazines = false;
            SetUpNewSearch(text, category, channelType);

            if (!networkChecker.IsNetworkAvailable())
            {
                // When offline, subscribers still get an event, carrying an empty list.
                updateSearch?.Invoke(this, new List<Channel>());
                return;
            }

            // The first page is requested as page 0, with a count of 51.
            var channelsTask = connectionSearchManager.Search(currentTextSearch, cancellationToken, currentCategory, currentChannelType, 0, 51);

            // OnSearch is not awaited; this method returns at once and the results arrive later
            // through OnUpdateSearch.
            OnSearch(channelsTask);
        }

        /// <summary>
        /// async void: callers cannot await it, and its results reach them only through
        /// OnDiscoverySearch.
        /// </summary>
        public async void SearchChannel(string searchingText, CancellationToken cancellationToken, PredictiveItemRadioPodcast radioPodcastCategory = null, ChannelType? channelType = null)
        {
            if (!networkChecker.IsNetworkAvailable())
            {
                discoverySearch?.Invoke(this, new DiscoverySearch());
                return;
            }

            var channels = await connectionSearchManager.RadioPodcastSearch(searchingText, cancellationToken, radioPodcastCategory, channelType, 0);

            var searches = new DiscoverySearch
            {
                Channels = ProcessRetrievedChannels(channels),
            };
            // Stored so that FoundChannels reflects the latest radio/podcast results.
            dataStorage.FoundChannels = searches.Channels;
            discoverySearch?.Invoke(this, searches);
        }

        public async void SearchTunemoji(string searchingText, CancellationToken cancellationToken)
        {
            if (!networkChecker.IsNetworkAvailable())
            {
                discoverySearch?.Invoke(this, new DiscoverySearch());
                return;
            }

            var tunemoji = await connectionSearchManager.TunemojiSearch(searchingText, cancellationToken, 0, 201);

            // Tunemoji results go to subscribers as returned and are not stored in FoundChannels.
            var searches = new DiscoverySearch
            {
                Tunemojis = tunemoji,
            };

            discoverySearch?.Invoke(this, searches);
        }

        public async void SearchMusic(string searchingText, CancellationToken cancellationToken, PredictiveItemMusic musicCategory = null, ChannelType? channelType = null)
        {
            if (!networkChecker.IsNetworkAvailable())
            {
                discoverySearch?.Invoke(this, new DiscoverySearch());
                return;
            }

            Task<IEnumerable<ChannelData>> channelsTask;
            Task<IEnumerable<Bellalix.Models.Server.AudioAsset.Music.Track>> musicTask;
            // When a music category is given, its Name replaces the typed text as the query for
            // both the channel and the track request.
            if (musicCategory != null)
            {
                channelsTask = connectionSearchManager.Search(musicCategory.Name, cancellationToken,
                    null, ChannelType.Music, 0, 51);
                musicTask = connectionSearchManager.MusicSearch(musicCategory.Name, cancellationToken, 201);
            }
            else
            {
                channelsTask = connectionSearchManager.Search(searchingText, cancellationToken, null, ChannelType.Music, 0, 51);
                musicTask = connectionSearchManager.MusicSearch(searchingText, cancellationToken, 201);
            }

            // Both requests run at the same time; after awaiting both, reading .Result below does
            // not block.
            await Task.WhenAll(channelsTask, musicTask);

            var searches = new DiscoverySearch
            {
                Channels = ProcessRetrievedChannels(channelsTask.Result),
                MusicTracks = musicTask.Result
            };
            dataStorage.FoundChannels = searches.Channels;
            discoverySearch?.Invoke(this, searches);
        }

        public void GetMoreResults(CancellationToken cancellationToken)
        {
            if (!networkChecker.IsNetworkAvailable())
            {
                nextPage?.Invoke(this, new List<Channel>());
                return;
            }

            // Incremented before the request: after a new search has set it to 1, the first call
            // asks for page 2, then 3, and so on.
            currentPage++;

            Task<IEnumerable<ChannelData>> channelsTask=null;
            if (searchingMagazines)
            {
                channelsTask = connectionSearchManager.SearchMagazines(currentTextSearch, cancellationToken, currentCategory, 
                    currentChannelType, currentPage);
            }
            else
            {
                channelsTask = connectionSearchManager.Search(currentTextSearch, cancellationToken, currentCategory, currentChannelType,
                    currentPage, 51);
            }

            // Not awaited; the new page arrives through OnNextPage.
            OnNexPageRetrieved(channelsTask);
        }

        public void SearchChannelsAndMagazines(string text, CancellationToken cancellationToken, Category category = null, ChannelType? channelType = null)
        {
            SetUpNewSearch(text, category, channelType);

            if (!networkChecker.IsNetworkAvailable())
            {
                discoverySearch?.Invoke(this, new DiscoverySearch());
                return;
            }

            // Both requests start before either is awaited, so they run together.
            var magazinesTask = connectionSearchManager.SearchMagazines(currentTextSearch, cancellationToken, currentCategory, currentChannelType, 0);
            var channelsTask = connectionSearchManager.Search(currentTextSearch, cancellationToken, currentCategory, currentChannelType, 0, 51);

            OnSearchChannelsAndMagazines(channelsTask, magazinesTask);
        }

        /// <summary>
        /// Reads the shared storage, so it throws a NullReferenceException if Load has not been
        /// called.
        /// </summary>
        public IEnumerable<Channel> FoundChannels => dataStorage.FoundChannels;

        public IEnumerable<Category> PredictiveCategory(string text)
        {
            var categoriesBase = categoriesManager.Categories;
            if (categoriesBase == null) return null;
            // Case-insensitive substring match done by upper-casing both sides; for example "rock"
            // matches "Hard Rock". Returns null while categories have not loaded.
            return categoriesBase.Where(c => c.Name.ToUpper().Contains(text.ToUpper())).ToArray();
        }

        public IEnumerable<Channel> PredictiveChannel(string text)
        {
            var channelsBase = dataStorage.MyChannels;
            if (channelsBase == null) return null;
            // Matches only the user's own channels (IsMyChannel), using the same upper-cased
            // substring test.
            return channelsBase.Where(c => c.IsMyChannel && c.Name.ToUpper().Contains(text.ToUpper())).ToArray();
        }

        public IEnumerable<Channel> PredictiveChannel(string text, ChannelType channelType)
        {
            // For ChannelType.All the text is ignored and every own channel is returned as a
            // deferred query, not an array.
            if (channelType == ChannelType.All) return dataStorage.MyChannels.Where(c => c.IsMyChannel);
            return dataStorage.MyChannels.Where(c => c.IsMyChannel && c.Name.ToUpper().Contains(text.ToUpper()) && c.Type == channelType).ToArray();
        }

        public IEnumerable<Channel> PredictiveFavorites(ChannelType channelType)
        {
            // For All every favorite is returned as a deferred query; otherwise only favorites of
            // exactly that type are returned, as an array.
            if (channelType == ChannelType.All) return dataStorage.MyChannels.Where(c => !c.IsMyChannel);
            var channelsBase = dataStorage.MyChannels;
            if (channelsBase == null) return null;
            return channelsBase.Where(c => !c.IsMyChannel && c.Type == channelType).ToArray();
        }

        /// <summary>
        /// Each new search comes through here: it logs the text to analytics, stores the query for
        /// paging and resets the page to 1.
        /// </summary>
        private void SetUpNewSearch(string text, Category category, ChannelType? channelType)
        {
            analyticsManager.LogSearch(text);
            currentTextSearch = text;
            currentCategory = category;
            // ChannelType.All is stored as null and is not passed on; for example All becomes null
            // and Music stays Music.
            currentChannelType = channelType != ChannelType.All ? channelType : null;
            currentPage = 1;
        }

        private async Task OnSearch(Task<IEnumerable<ChannelData>> channelsTask)
        {
            // Awaiting the single task through WhenAll means the .Result read below does not
            // block.
            await Task.WhenAll(channelsTask);
            dataStorage.FoundChannels = ProcessRetrievedChannels(channelsTask.Result);
            // A fresh search replaces FoundChannels; subscribers get a List copy of it.
            updateSearch?.Invoke(this, dataStorage.FoundChannels.ToList());
        }

        private async Task OnSearchChannelsAndMagazines(Task<IEnumerable<ChannelData>> channelsTask, Task<IEnumerable<ChannelData>> magazinesTask)
        {
            await Task.WhenAll(channelsTask, magazinesTask);

            var searches = new DiscoverySearch
            {
                Channels = ProcessRetrievedChannels(channelsTask.Result),
            };
            dataStorage.FoundChannels = searches.Channels;
            discoverySearch?.Invoke(this, searches);
        }

        private async Task OnNexPageRetrieved(Task<IEnumerable<ChannelData>> channelsTask)
        {
            await Task.WhenAll(channelsTask);
            var channels = ProcessRetrievedChannels(channelsTask.Result);
            // Later pages are appended, so FoundChannels becomes the earlier results followed by
            // this page, built as a deferred Concat chain.
            dataStorage.FoundChannels = dataStorage.FoundChannels.Concat(channels);

            // Exceptions thrown by OnNextPage subscribers are caught here, so they do not fault
            // this task.
            try
            {
                nextPage?.Invoke(this, channels.ToList());
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Converts each server record through the factory and keeps the server's order. A channel
        /// is added to dataStorage.Channels only when its Id is not already a key, so the first
        /// instance stored under an Id stays there. Null input yields an empty list.
        /// </summary>
        private IEnumerable<Channel> ProcessRetrievedChannels(IEnumerable<ChannelData> channels)
        {
            IList<Channel> channelBases = new List<Channel>();
            if (channels != null)
            {
                foreach (var channelServer in channels)
                {
                    Channel channel = channelFactory.Create(channelServer);
                    channelBases.Add(channel);
                    if (!dataStorage.Channels.ContainsKey(channel.Id))
                        dataStorage.Channels.Add(channel.Id, channel);

                }
            }
            return channelBases;
        }

        #region Interface implementation (ISearchManager)

        /// <summary>
        /// Explicit implementations forward subscriptions to the private events, so subscribers
        /// must go through an ISearchManager reference.
        /// </summary>
        event EventHandler<IList<Channel>> ISearchManager.OnUpdateSearch
        {
            add { updateSearch += value; }
            remove { updateSearch -= value; }
        }

        event EventHandler<IList<Channel>> ISearchManager.OnNextPage
        {
            add { nextPage += value; }
            remove { nextPage -= value; }
        }

        event EventHandler<DiscoverySearch> ISearchManager.OnDiscoverySearch
        {
            add { discoverySearch += value; }
            remove { discoverySearch -= value; }
        }

        #endregion
    }
}
