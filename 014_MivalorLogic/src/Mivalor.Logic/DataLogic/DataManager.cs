/*
 * Holds the app's channel data store and keeps every dependent manager pointed at the instance in
 * use. A start-up run loads the store from cache, then refreshes it from the server, and reports
 * progress through the data-loaded, updated, error and logout events. Whenever the store is
 * replaced (at init, after a server load, on logout), LoadDataStorage hands the new instance to
 * each manager that works on it. Channel lookups read the store's Channels map first and fall back
 * to the server, adding server results to that map. An upload event can change the stored image of
 * a channel.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Services.Analytics;
using Bellalix.Services.PushNotifications;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Factories;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.Tools;
using Mivalor.Logic.DataLogic.ChannelContentLogic;
using Mivalor.Logic.DataLogic.ChannelLogic;
using Mivalor.Logic.DataLogic.SearchLogic;
using Mivalor.Logic.GPSLogic;
using Mivalor.Logic.Music;
using Mivalor.Logic.OnBoarding;
using Mivalor.Logic.Premium;
using Mivalor.Logic.SessionLogic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Channels.Logic.ChannelLogic.Factories;
using Bellalix.Channels.Logic.Music.Offline;
using Bellalix.Models.Server.Predictive;
using Bellalix.ServerConnection.Managers;
using Bellalix.Services.Player;
using Plugin.Geolocator.Abstractions;
using XLabs.Ioc;
using Category = Bellalix.Models.Server.Channels.Category;

namespace Mivalor.Logic.DataLogic
{
    public class DataManager : IDataManager
    {
        private readonly IConnectionChannelsManager channelsManager;
        private readonly ICacheLogicManager cacheManager;
        private readonly IChannelFactory channelFactory;
        private readonly IServerDataLoader serverDataLoader;
        private readonly IGpsManager gpsManager;
        private readonly INetworkChecker networkChecker;
        private readonly ISessionManager sessionManager;
        private readonly ICategoriesManager categoriesManager;
        private readonly ISubscriptionManager subscriptionManager;
        private readonly IUpdateManager updateManager;
        private readonly IChannelContentManager channelContentManager;
        private readonly ISearchManager searchManager;
        private readonly IUserDialogs userDialogs;
        private readonly ILocalize localizeService;
        private readonly ILogService logService;
        private readonly IMivalorAssetCreator mivalorAssetCreator;
        private readonly IChannelContentUploader channelContentUploader;
        private readonly IMusicManager musicManager;
        private readonly IOfflineManager offlineManager;
        private readonly IMessagingManager messagingManager;
        private readonly ICreateChannelManager createChannelManager;
        private readonly ISocialInteractionManager socialInteractionManager;
        private readonly IPremiumLogicManager premiumLogicManager;
        private readonly IAnalyticsManager analyticsManager;
        private readonly IVisualElementsAvailabilityManager visualElementsAvailabilityManager;

        public DataStorage dataStorage;

        public EventHandler onChangedCurrentChannel;
        public EventHandler onDataLoaded;
        public EventHandler onUpdatedData;
        public EventHandler onError;
        public EventHandler onLogout;

        public DataManager(IConnectionChannelsManager channelsManager, ICacheLogicManager cacheManager,
            IChannelFactory channelFactory, IServerDataLoader serverDataLoader, IGpsManager gpsManager,
            INetworkChecker networkChecker, ISessionManager sessionManager, ICategoriesManager categoriesManager,
            ISubscriptionManager subscriptionManager, IUpdateManager updateManager,
            IChannelContentManager channelContentManager, ISearchManager searchManager, IUserDialogs userDialogs,
            ILocalize localizeService, ILogService logService, IMusicManager musicManager,
            IChannelContentUploader channelContentUploader, IMivalorAssetCreator mivalorAssetCreator,
            IOfflineManager offlineManager, IMessagingManager messagingManager, ICreateChannelManager createChannelManager,
            ISocialInteractionManager socialInteractionManager, IPremiumLogicManager premiumLogicManager, IAnalyticsManager analyticsManager, 
            IVisualElementsAvailabilityManager visualElementsAvailabilityManager)
        {
            this.channelsManager = channelsManager;
            this.cacheManager = cacheManager;
            this.channelFactory = channelFactory;
            this.serverDataLoader = serverDataLoader;
            this.gpsManager = gpsManager;
            this.networkChecker = networkChecker;
            this.sessionManager = sessionManager;
            this.categoriesManager = categoriesManager;
            this.subscriptionManager = subscriptionManager;
            this.updateManager = updateManager;
            this.channelContentManager = channelContentManager;
            this.searchManager = searchManager;
            this.userDialogs = userDialogs;
            this.localizeService = localizeService;
            this.logService = logService;
            this.mivalorAssetCreator = mivalorAssetCreator;
            this.musicManager = musicManager;
            this.channelContentUploader = channelContentUploader;
            this.offlineManager = offlineManager;
            this.messagingManager = messagingManager;
            this.premiumLogicManager = premiumLogicManager;
            // The constructor fills the store from the IoC container so the properties return data
            // before Init or Load run. Init, Load and Reset later swap in the store read from
            // cache.
            dataStorage = Resolver.Resolve<DataStorage>();
            this.createChannelManager = createChannelManager;

            // The logout and content-upload handlers both act on the dataStorage field that is
            // current when the event fires, not on the store that existed at construction.
            this.sessionManager.OnLogout += OnLogout;
            this.channelContentUploader.OnContentUploaded += OnContentUploaded;
            this.socialInteractionManager = socialInteractionManager;
            this.analyticsManager = analyticsManager;
            this.visualElementsAvailabilityManager = visualElementsAvailabilityManager;
        }

        public Channel Profile
        {
            get
            {
                return dataStorage.Profile;
            }
            set
            {
                dataStorage.Profile = value;
            }
        }

        /// <summary>
        /// Unlike the CurrentChannel setter, this call does not raise onChangedCurrentChannel.
        /// </summary>
        public void SetProfileChannel(Channel channel)
        {
            dataStorage.SetCurrentChannel(channel);
        }

        public Channel CurrentChannel
        {
            get
            {
                return dataStorage.CurrentChannel();
            }
            set
            {
                dataStorage.SetCurrentChannel(value);
                // This is raised after the store is updated, so handlers that read CurrentChannel
                // see the new value.
                onChangedCurrentChannel?.Invoke(this, EventArgs.Empty);
            }
        }

        public IList<Channel> TopChannels
        {
            // ToList returns a new list on each access, so callers can change it without touching
            // the stored collection.
            get { return dataStorage.TopChannels.ToList(); }
        }

        public IList<Channel> Magazines
        {
            get { return dataStorage.Magazines.ToList(); }
        }

        public IList<Channel> MyChannels
        {
            // MyChannels and Favorites split the stored MyChannels collection by IsMyChannel. Each
            // channel falls into exactly one of the two.
            get { return dataStorage.MyChannels.Where(c=> c.IsMyChannel).ToList(); }
        }

        public IList<Channel> Favorites
        {
            get { return dataStorage.MyChannels.Where(c=> !c.IsMyChannel).ToList(); }
        }

        public IList<Channel> MyPlaylist
        {
            // Only owned channels of type MusicPlaylist are included, sorted by Name.
            get { return dataStorage.MyChannels.Where(c => c.Type == ChannelType.MusicPlaylist && c.IsMyChannel == true).OrderBy(c => c.Name).ToList(); }
        }

        /// <summary>
        /// This sets up from cache only, with no network calls and no events.
        /// </summary>
        public void Init()
        {
            dataStorage = cacheManager.GetDataStorage();
            LoadDataStorage();
        }

        public virtual async Task Load()
        {
            // Offline setup runs on the thread pool and is not awaited, so Load continues at the
            // same time.
            Task.Run(() => offlineManager.SetUp());
            dataStorage = cacheManager.GetDataStorage();
            LoadDataStorage();
            // This requires sessionManager.Session to be set before Load is called.
            analyticsManager.SetInfo(sessionManager.Session.Id.ToString(), sessionManager.Session.CountryCode);

            bool loadedFromCache = false;

            // A profile id of "0" is handled the same as no profile. The server is only asked when
            // not in offline mode.
            if (dataStorage.Profile == null || dataStorage.Profile?.Id == "0")
            {
                if (!networkChecker.IsOfflineMode())
                {
                    Channel channel = await serverDataLoader.LoadProfileChannel();
                    if (channel != null && channel.Id != "0")
                    {
                        dataStorage.SetCurrentChannel(channel);
                    }
                }
            }

            // If a cached or fetched profile exists and login is allowed, listeners get
            // onDataLoaded at once with cached data. loadedFromCache then stops a second raise
            // later on. If the profile is still null but login is allowed, neither branch runs and
            // loading goes on.
            if (dataStorage.Profile != null && premiumLogicManager.CanLogIn())
            {
                dataStorage.SetCurrentChannel(dataStorage.Profile);
                loadedFromCache = true;
                onDataLoaded?.Invoke(this, EventArgs.Empty);
            }
            else if (!premiumLogicManager.CanLogIn())
            {
                // Logout is enabled before it is called. The caller gets onError and Load stops
                // without touching the server.
                sessionManager.EnableLogout();
                sessionManager.Logout();
                onError?.Invoke(this, EventArgs.Empty);
                return;
            }

            DataStorage dataStorageFromServer;

            if (!networkChecker.IsOfflineMode())
            {
                try
                {
                    // The six loads are started before any await, so they run at the same time.
                    // Only the channel load's result is used here.
                    var channelsLoadTask = serverDataLoader.LoadChannels(dataStorage.Profile);
                    var categoriesLoad = categoriesManager.Load();
                    var musicItems = musicManager.LoadMusic();
                    var radioItems = musicManager.LoadRadio();
                    var podcastItems = musicManager.LoadPodcast();
                    var tunemojiItems = musicManager.LoadTunemoji();

                    // If any of the tasks faults, the await rethrows it into the catch below. The
                    // user is then logged out and shown an alert.
                    await Task.WhenAll(channelsLoadTask, categoriesLoad, musicItems, radioItems, podcastItems, tunemojiItems);
                    dataStorageFromServer = channelsLoadTask.Result;
                    // After the batch, any predictive set still empty in cache gets one more load.
                    await RetryGetPredictiveInfo();
                }
                catch (Exception e)
                {
                    logService.Report(e);
                    sessionManager.EnableLogout();
                    sessionManager.Logout();
                    onError?.Invoke(this, EventArgs.Empty);
                    userDialogs.Alert(localizeService.GetString("SomethingWentWrong"));
                    return;
                }
            }
            else
            {
                // In offline mode the cached store stays in place and loading ends here.
                onDataLoaded?.Invoke(this, EventArgs.Empty);
                return;
            }

            // The server store is written to cache first. The current channel from the old store
            // is then moved onto it, so the selection survives the swap.
            cacheManager.Upload(dataStorageFromServer);
            var currentChannel = dataStorage.CurrentChannel();
            if (currentChannel != null) dataStorageFromServer.SetCurrentChannel(currentChannel);
            dataStorage = dataStorageFromServer;
            // Dependent managers must be given the new store, or they would keep working on the
            // replaced one.
            LoadDataStorage();

            // For example, a run that already raised onDataLoaded from cache skips it here. A run
            // that had no profile at the earlier check raises it now.
            if (onDataLoaded != null && !loadedFromCache)
            {
                onDataLoaded(this, EventArgs.Empty);
            }

            onUpdatedData?.Invoke(this, EventArgs.Empty);
            // Logout is only enabled at the end of a successful online load, or on the failure
            // paths above.
            sessionManager.EnableLogout();
        }

        /// <summary>
        /// This returns the cached channel when its id is known. Otherwise it goes to
        /// GetChannelFromServer, which caches the result.
        /// </summary>
        public async Task<Channel> GetChannel(string id)
        {
            if (dataStorage.Channels.ContainsKey(id))
            {
                return dataStorage.Channels[id];
            }
            else
            {
                return await GetChannelFromServer(id);
            }
        }

        public Channel GetChannelFromCache(string id)
        {
            if (dataStorage.Channels.ContainsKey(id))
            {
                return dataStorage.Channels[id];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// This builds a Channel from the server data and turns each content entry into an asset
        /// added to channel.Assets. It returns null when the server returns no data.
        /// </summary>
        public async Task<Channel> GetChannelFromServer(string id)
        {
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            ChannelData channelData = await channelsManager.GetChannel(id, cancellationTokenSource.Token);
            if (channelData != null)
            {
                var channel = channelFactory.Create(channelData);
                var assetList = new List<AssetBase>();
                foreach (var content in channelData.Content)
                {
                    var asset = mivalorAssetCreator.Create(content);
                    if (asset is MivalorAsset)
                    {
                        assetList.Add((MivalorAsset)asset);
                    }
                    channel.Assets.Add(asset);
                }

                // An existing entry with the same id is left in place. In that case the returned
                // instance is a new object, not the cached one.
                if (!dataStorage.Channels.ContainsKey(channel.Id))
                {
                    dataStorage.Channels.Add(channel.Id, channel);
                }
                return channel;
            }
            else
            {
                return null;
            }
        }
        
        public async Task<bool> DeleteChannel(string id)
        {
            // With no network the call returns false and nothing changes, the same as a failed
            // delete.
            if (!networkChecker.IsNetworkAvailable())
                return false;

            bool result = await channelsManager.DeleteChannel(id);
            if (result)
            {
                // Single requires exactly one entry in MyChannels with this id, and throws
                // otherwise. The channel is marked as not owned before it is removed and written
                // to cache.
                var channel = dataStorage.MyChannels.Single(c => c.Id == id);
                channel.IsMyChannel = false;
                dataStorage.RemoveFromMyChannels(channel);
                cacheManager.Upload(channel);
            }
            return result;
        }

        public async Task<bool> IsChannelNameAvailable(string channel)
        {
            return await channelsManager.IsChannelNameAvailable(channel);
        }

        /// <summary>
        /// Every manager here receives the same store instance. Call this after each assignment to
        /// dataStorage.
        /// </summary>
        public void LoadDataStorage()
        {
            subscriptionManager.Load(dataStorage);
            channelContentManager.Load(dataStorage);
            updateManager.Load(dataStorage);
            searchManager.Load(dataStorage);
            musicManager.Load(dataStorage);
            createChannelManager.Load(dataStorage);
            // Messaging subscriptions are added for the Favorites of the current store. OnLogout
            // removes them before the store is replaced.
            messagingManager.AddSubscriptions(Favorites);
            socialInteractionManager.Load(dataStorage);
            premiumLogicManager.Setup(dataStorage);
            visualElementsAvailabilityManager.SetUp(dataStorage);
        }

        /// <summary>
        /// Each predictive set that the cache holds as null or empty is loaded again, one at a
        /// time. The cache is then read again.
        /// </summary>
        public async Task RetryGetPredictiveInfo()
        {
            IEnumerable<Category> categoriesInfo = cacheManager.GetPredictiveCategoryItems();
            IEnumerable<PredictiveItemMusic> musicItems = cacheManager.GetPredictiveMusicItems();
            IEnumerable<PredictiveItemRadioPodcast> radioItems = cacheManager.GetPredictiveRadioItems();
            IEnumerable<PredictiveItemRadioPodcast> podcastItems = cacheManager.GetPredictivePodcastItems();
            IEnumerable<PredictiveItemTunemoji> tunemojiItems = cacheManager.GetPredictiveTunemojiItems();

            // Count() walks the whole sequence, so a lazy sequence is enumerated again at each
            // check.
            if(categoriesInfo == null || categoriesInfo.Count() <= 0)
            {
                var categoriesLoad = categoriesManager.Load();
                await Task.WhenAll(categoriesLoad);
            }

            if (musicItems == null || musicItems.Count() <= 0)
            {
                Task<IEnumerable<PredictiveItemMusic>> musicResult = musicManager.LoadMusic();
                await Task.WhenAll(musicResult);
            }

            if (radioItems == null || radioItems.Count() <= 0)
            {
                Task<IEnumerable<PredictiveItemRadioPodcast>> radioResult = musicManager.LoadRadio();
                await Task.WhenAll(radioResult);
            }

            if (podcastItems == null || podcastItems.Count() <= 0)
            {
                Task<IEnumerable<PredictiveItemRadioPodcast>> podcastResult = musicManager.LoadPodcast();
                await Task.WhenAll(podcastResult);
            }

            if(tunemojiItems == null || tunemojiItems.Count() <= 0)
            {
                Task<IEnumerable<PredictiveItemTunemoji>> tunemojiResult = musicManager.LoadTunemoji();
                await Task.WhenAll(tunemojiResult);
            }

            categoriesInfo = cacheManager.GetPredictiveCategoryItems();
            musicItems = cacheManager.GetPredictiveMusicItems();
            radioItems = cacheManager.GetPredictiveRadioItems();
            podcastItems = cacheManager.GetPredictivePodcastItems();
            tunemojiItems = cacheManager.GetPredictiveTunemojiItems();

            if (categoriesInfo != null && categoriesInfo.Count() > 0 &&
                musicItems != null && musicItems.Count() > 0 &&
                radioItems != null && radioItems.Count() > 0 &&
                podcastItems != null && podcastItems.Count() > 0 &&
                tunemojiItems != null && tunemojiItems.Count() > 0)
            {
            }
        }
        
        private async Task UpdateChannelLocation(DataStorage dataStorageFromServer)
        {
            if (sessionManager.Session.Email.Contains("studio.example"))
            {
                Position position = gpsManager.GetCurrentPosition();
                if (position != null)
                {
                    dataStorage.Profile.Latitude = position.Latitude;
                    dataStorage.Profile.Longitude = position.Longitude;
                    dataStorage.Profile.Altitude = position.Altitude;
                    await updateManager.UpdateChannel(dataStorageFromServer.Profile);
                }
            }
        }

        /// <summary>
        /// Subscriptions are removed while Favorites still reflects the old store. Pending queries
        /// are cancelled, and then the store is reloaded from cache before listeners are told.
        /// </summary>
        private void OnLogout(object sender, EventArgs eva)
        {
            messagingManager.RemoveSubscriptions(Favorites);
            TokenForQueriesChecker.CancelQueries();
            Reset();
            onLogout?.Invoke(this, EventArgs.Empty);
        }

        private void OnContentUploaded(object sender, MediaItem mediaItem)
        {
            // Nothing is updated without a store, a profile and a current channel. The change
            // event below is raised in every case.
            if(dataStorage != null && dataStorage.Profile != null && dataStorage.CurrentChannel() != null)
            {
                // When the upload belongs to the current channel, the profile's local image is set
                // to the uploaded file as well.
                if (mediaItem.ChannelId == dataStorage.CurrentChannel().Id)
                {
                    dataStorage.Profile.ImageLocal = mediaItem.File;
                }
                dataStorage.CurrentChannel().ImageLocalChannelId = mediaItem.ChannelId;
                // This requires the upload's channel id to be a key in Channels, because the
                // indexer throws when it is missing. The channel's local file and URL are updated,
                // sent to the update manager and written to cache.
                dataStorage.Channels[mediaItem.ChannelId].ImageLocal = mediaItem.File;
                dataStorage.Channels[mediaItem.ChannelId].ImageUrl = mediaItem.Url;
                updateManager.UpdateChannel(dataStorage.Channels[mediaItem.ChannelId]);
                cacheManager.Upload(dataStorage.Channels[mediaItem.ChannelId]);
            }
            onChangedCurrentChannel?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The cached store replaces the in-memory one, and the dependent managers are pointed at
        /// it.
        /// </summary>
        private void Reset()
        {
            dataStorage = cacheManager.GetDataStorage();
            LoadDataStorage();
        }

        /// <summary>
        /// Each interface event adds to and removes from the matching public delegate field.
        /// Subscribers through the interface and through the field therefore share one invocation
        /// list.
        /// </summary>
        event EventHandler IDataManager.OnChangedCurrentChannel
        {
            add { onChangedCurrentChannel += value; }
            remove { onChangedCurrentChannel -= value; }
        }

        event EventHandler IDataManager.OnDataLoaded
        {
            add { onDataLoaded += value; }
            remove { onDataLoaded -= value; }
        }

        event EventHandler IDataManager.OnUpdatedData
        {
            add { onUpdatedData += value; }
            remove { onUpdatedData -= value; }
        }

        event EventHandler IDataManager.OnError
        {
            add { onError += value; }
            remove { onError -= value; }
        }

        event EventHandler IDataManager.OnLogout
        {
            add { onLogout += value; }
            remove { onLogout -= value; }
        }
    }
}
