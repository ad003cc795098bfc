/*
 * Loads the app's data at startup, first from the cache and then, when online, from the server. It
 * takes the cached storage and, if that storage has no usable profile and the device is online,
 * fetches one. It then checks whether login is allowed. When online, it fetches channels,
 * categories, radio and podcasts together, writes the server storage back to the cache and makes
 * it the live storage. Subscribers hear about progress through onDataLoaded, onUpdatedData and
 * onError. Login refusal and failed server loads log the session out before raising onError.
 */
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Factories;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.Tools;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DataLogic.ChannelContentLogic;
using Mivalor.Logic.DataLogic.ChannelLogic;
using Mivalor.Logic.DataLogic.SearchLogic;
using Mivalor.Logic.GPSLogic;
using Mivalor.Logic.Options;
using Mivalor.Logic.SessionLogic;
using Ninject;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Predictive;
using Mivalor.Logic.Music;
using Bellalix.Channels.Logic.ChannelLogic.Factories;
using Bellalix.Channels.Logic.Music.Offline;
using Bellalix.Services;
using Bellalix.Services.Analytics;
using Bellalix.Services.PushNotifications;
using Mivalor.Logic.OnBoarding;
using Mivalor.Logic.Premium;

namespace SelvaVik.Logic.DataLogic
{
    /// <summary>
    /// Overrides only Load; the rest of the data handling comes from DataManager, which receives
    /// the same service instances through the base constructor.
    /// </summary>
    public class DataSelvaVikManager : DataManager
    {
        /// <summary>
        /// Private copies of the injected services, assigned in the constructor so that Load can
        /// call them directly.
        /// </summary>
        private readonly ICacheLogicManager cacheManager;

        private readonly IChannelFactory channelFactory;

        private readonly IConnectionChannelsManager channelsManager;

        private readonly Bellalix.Utils.AppMessage.IUserDialogs userDialogs;

        private readonly ILocalize localizeService;

        private readonly ILogService logService;

        private readonly IServerDataLoader serverDataLoader;

        private readonly IGpsManager gpsManager;

        private readonly INetworkChecker networkChecker;

        private readonly ISessionManager sessionManager;

        private readonly ICategoriesManager categoriesManager;

        private readonly ISubscriptionManager subscriptionManager;

        private readonly IUpdateManager updateManager;

        private readonly IChannelContentManager channelContentManager;

        private readonly ISearchManager searchManager;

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

        public DataSelvaVikManager(IConnectionChannelsManager channelsManager, ICacheLogicManager cacheManager,
                                 IChannelFactory channelFactory, IServerDataLoader serverDataLoader,
                                 IGpsManager gpsManager, INetworkChecker networkChecker, ISessionManager sessionManager,
                                 ICategoriesManager categoriesManager, ISubscriptionManager subscriptionManager,
                                 IUpdateManager updateManager,
                                 IChannelContentManager channelContentManager,
                                 ISearchManager searchManager,
                                 IUserDialogs userDialogs,
                                 ILocalize localizeService,
                                 ILogService logService,
                                 IMusicManager musicManager,
                                 IChannelContentUploader channelContentUploader,
                                 IMivalorAssetCreator mivalorAssetCreator,
                                 IOfflineManager offlineManager,
                                 IMessagingManager messagingManager,
                                 ICreateChannelManager createChannelManager,
                                 ISocialInteractionManager socialInteractionManager,
                                 IPremiumLogicManager premiumLogicManager,
                                 IAnalyticsManager analyticsManager,
                                 IVisualElementsAvailabilityManager visualElementsAvailabilityManager) 
                    : base(channelsManager, cacheManager, channelFactory,
                           serverDataLoader, gpsManager, networkChecker, sessionManager, categoriesManager, subscriptionManager, updateManager, 
                           channelContentManager, searchManager, userDialogs, localizeService, logService, musicManager, channelContentUploader, mivalorAssetCreator,
                           offlineManager, messagingManager, createChannelManager, socialInteractionManager, premiumLogicManager, analyticsManager,
                           visualElementsAvailabilityManager)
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
            this.createChannelManager = createChannelManager;
            this.socialInteractionManager = socialInteractionManager;
            this.analyticsManager = analyticsManager;
            this.visualElementsAvailabilityManager = visualElementsAvailabilityManager;
        }

        /// <summary>
        /// Must run after a session exists, because it reads the session's id and country code
        /// before any loading decision.
        /// </summary>
        public override async Task Load()
        {
            // Offline setup runs on a thread-pool thread and is not awaited, so Load goes on while
            // it is still running, and its exceptions are not observed here.
            Task.Run(() =>
            {
                offlineManager.SetUp();
            });

			// The cached storage becomes the working copy first, so a profile and current channel
			// can be shown before any server call.
			this.dataStorage = this.cacheManager.GetDataStorage();

			// LoadDataStorage is called again once the server storage replaces this cached one.
			LoadDataStorage();

            analyticsManager.SetInfo(sessionManager.Session.Id.ToString(), sessionManager.Session.CountryCode);

            bool loadedFromCache = false;

			// An Id of "0" counts the same as no profile, so a server fetch is tried. A returned
			// channel that is null or has Id "0" is ignored, and the storage keeps whatever
			// profile it had.
			if (this.dataStorage.Profile == null || this.dataStorage.Profile?.Id == "0")
            {
                if (!networkChecker.IsOfflineMode())
                {
                    Channel channel = await serverDataLoader.LoadProfileChannel();
                    if (channel != null && channel.Id != "0")
                    {
                        this.dataStorage.SetCurrentChannel(channel);
                    }
                }
            }

            // A cached profile with login allowed raises onDataLoaded now and sets
            // loadedFromCache. After an online refresh, onDataLoaded is then skipped and only
            // onUpdatedData fires.
            if (dataStorage.Profile != null && premiumLogicManager.CanLogIn())
            {
                this.dataStorage.SetCurrentChannel(dataStorage.Profile);
                loadedFromCache = true;

                if (onDataLoaded != null)
                {
                    onDataLoaded(this, new EventArgs());
                }
            }
            else if (!premiumLogicManager.CanLogIn())
            {
                sessionManager.EnableLogout();
                sessionManager.Logout();
                onError?.Invoke(this, new EventArgs());
                return;
            }

			DataStorage dataStorageFromServer;

            // In offline mode the server step is skipped entirely and only cached data is
            // reported.
            if (!networkChecker.IsOfflineMode())
            {
                try
                {
                    // The four requests start together. WhenAll waits for all of them and rethrows
                    // a failure, which the catch below handles.
                    Task<DataStorage> channelsLoadTask = serverDataLoader.LoadChannels(this.dataStorage.Profile);
                    Task categoriesTask = categoriesManager.Load();
                    Task<IEnumerable<PredictiveItemRadioPodcast>> radiosTask = this.musicManager.LoadRadio();
                    Task<IEnumerable<PredictiveItemRadioPodcast>> podcastTask = this.musicManager.LoadPodcast();
                    await Task.WhenAll(channelsLoadTask, categoriesTask, radiosTask, podcastTask);

                    // Result does not block here, because WhenAll has already completed this task.
                    dataStorageFromServer = channelsLoadTask.Result;

                    // Any exception thrown by the predictive retry is handled by the same catch as
                    // the loads.
                    await RetryGetPredictiveInfo();

                }
                catch (Exception ex)
                {
                    logService.Report(ex, "");
                    sessionManager.EnableLogout();
                    sessionManager.Logout();

                    if (onError != null)
                    {
                        onError(this, new EventArgs());
                    }

                    this.userDialogs.Alert(localizeService.GetString("SomethingWentWrong"));

                    return;
                }
            }
            else
            {
                if (onDataLoaded != null)
                {
                    onDataLoaded(this, new EventArgs());
                }
                return;
            }

            // The server storage is written to the cache before it replaces the working copy.
            this.cacheManager.Upload(dataStorageFromServer, true, false);

            // Carries the user's current channel over to the new storage. Without this step, the
            // server storage's own default, its profile, would become current.
            var currentChannel = this.dataStorage.CurrentChannel();
            if (currentChannel != null)
            {
                dataStorageFromServer.SetCurrentChannel(currentChannel);
            }
            this.dataStorage = dataStorageFromServer;

            LoadDataStorage();

            // For example, with no cached profile, loadedFromCache is false, so onDataLoaded fires
            // once here and onUpdatedData follows.
            if (onDataLoaded != null && !loadedFromCache)
            {
                onDataLoaded(this, new EventArgs());
            }

            if (onUpdatedData != null)
            {
                onUpdatedData(this, new EventArgs());
            }

            // On a successful online load, logout is enabled only after all data is in place and
            // subscribers have been told.
            sessionManager.EnableLogout();
        }
    }
}
