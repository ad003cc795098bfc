/*
 * Coordinates a set of injected data caches behind one manager. Load sets up the my-channels cache
 * on the caller's thread, then on a thread-pool task sets up the remaining caches, clears them all
 * if the stored cache version differs from the current one, initializes each and finally raises
 * the ready flag. Upload, remove and reset calls are handed to the caches on background tasks, so
 * callers return before the work is done; uploading a DataStorage can raise the my-channels change
 * event. The predictive getters all read from the categories cache, and their filtered overloads
 * keep items whose name contains the filter text.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bellalix.Channels.Logic.Cache;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Utils.Tools;

namespace Mivalor.Logic.DataLogic
{
    public class CacheLogicManager : ICacheLogicManager
    {
        private readonly IChannelsDataCache channelsDataCache;
        private readonly IMyChannelsCache myChannelsCache;
        private readonly ICategoriesDataCache categoriesDataCache;
        private readonly IAuxiliarMethods auxiliarMethods;
        private readonly ITuneMojisDataCache tuneMojisDataCache;
        private readonly IDiscoverySocialDataCache discoverySocialDataCache;
        /// <summary>
        /// Backing delegate for the explicit interface event below; it is invoked only from
        /// Upload(DataStorage), on the background task that performs the upload.
        /// </summary>
        private EventHandler onMyChannelsAreChanged;
        private readonly IPodcastDataCache podcastDataCache;
        private readonly IRadiosDataCache radiosDataCache;
        private readonly IDiscoveryMusicCache discoveryMusicCache;
        /// <summary>
        /// Written only at the very end of Load's background task and never cleared here, so
        /// neither ResetData nor a later Load sets it back to false.
        /// </summary>
        private bool isReady;

        public CacheLogicManager(IChannelsDataCache channelsDataCache, IMyChannelsCache myChannelsCache, ICategoriesDataCache categoriesDataCache, IAuxiliarMethods auxiliarMethods, ITuneMojisDataCache tuneMojisDataCache, IDiscoverySocialDataCache discoverySocialDataCache, IPodcastDataCache podcastDataCache, IRadiosDataCache radiosDataCache, IDiscoveryMusicCache discoveryMusicCache)
        {
            this.channelsDataCache = channelsDataCache;
            this.myChannelsCache = myChannelsCache;
            this.categoriesDataCache = categoriesDataCache;
            this.auxiliarMethods = auxiliarMethods;
            this.tuneMojisDataCache = tuneMojisDataCache;
            this.discoverySocialDataCache = discoverySocialDataCache;
            this.podcastDataCache = podcastDataCache;
            this.radiosDataCache = radiosDataCache;
            this.discoveryMusicCache = discoveryMusicCache;
        }

        public void Load()
        {
            // Only the my-channels cache is set up before Load returns, so GetDataStorage can be
            // called right away; every other cache is set up later on the background task.
            myChannelsCache.SetUp(Settings.AppSettings);
            // Load returns as soon as this task is queued. If any SetUp or Initialize call throws,
            // the exception stays inside the discarded task and isReady remains false.
            Task.Run(() =>
            {
                channelsDataCache.SetUp(Settings.AppSettings);
                categoriesDataCache.SetUp(Settings.AppSettings);
                tuneMojisDataCache.SetUp(Settings.AppSettings);
                discoverySocialDataCache.SetUp(Settings.AppSettings);
                radiosDataCache.SetUp(Settings.AppSettings);
                podcastDataCache.SetUp(Settings.AppSettings);
                discoveryMusicCache.SetUp(Settings.AppSettings);

                // The version check runs after every SetUp and before any Initialize, so the
                // caches are configured when cleared and then initialize from the cleared state.
                UpdateVersion();

                discoverySocialDataCache.Initialize();
                categoriesDataCache.Initialize();
                tuneMojisDataCache.Initialize();
                radiosDataCache.Initialize();
                podcastDataCache.Initialize();
                discoveryMusicCache.Initialize();
                myChannelsCache.Initialize();
                channelsDataCache.Initialize();
                // Reached only after all eight caches have initialized, which makes IsReady the
                // signal callers must poll before relying on cache contents.
                isReady = true;
            });
        }

        /// <summary>
        /// Returns false from construction until Load's background task has finished initializing
        /// every cache.
        /// </summary>
        public bool IsReady() { return isReady; }

        public DataStorage GetDataStorage()
        {
            return myChannelsCache.GetDataStorage();
        }

        public System.Collections.Generic.IEnumerable<Category> GetCategories()
        {
            return categoriesDataCache.GetCategories();
        }

        /// <summary>
        /// Runs on a background task and returns at once. With forceRefresh the change event is
        /// raised unconditionally; otherwise refreshChannelsIfNecessary must be true, the cache
        /// must report ShouldUploadMychannels and a handler must be subscribed.
        /// </summary>
        public void Upload(DataStorage dataStorage, bool refreshChannelsIfNecessary = true, bool forceRefresh = false)
        {
            Task.Run(() =>
            {
                myChannelsCache.Upload(dataStorage);
                // Example: forceRefresh false, refreshChannelsIfNecessary true and
                // ShouldUploadMychannels true with one subscriber raises the event; the same call
                // with refreshChannelsIfNecessary false raises nothing.
                if (forceRefresh ||
                    (refreshChannelsIfNecessary && myChannelsCache.ShouldUploadMychannels()
                                                && onMyChannelsAreChanged != null))
                {
                    // Handlers run on the thread-pool thread, after the storage has already been
                    // handed to the my-channels cache.
                    onMyChannelsAreChanged?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        public void Upload(System.Collections.Generic.IEnumerable<Category> categories)
        {
            // Returns before the categories cache has stored the list.
            Task.Run(() => categoriesDataCache.Upload(categories));
        }

        public void Upload(Channel channel)
        {
            // Both caches receive the channel on the same background task, the shared channels
            // cache first and the my-channels cache second.
            Task.Run(() =>
            {
                channelsDataCache.UpdateData(channel);
                myChannelsCache.Upload(channel);
            });
        }

        /// <summary>
        /// Explicit implementation, so subscribing is only possible through an ICacheLogicManager
        /// reference.
        /// </summary>
        event EventHandler ICacheLogicManager.OnMychannalesAreChanged
        {
            add { onMyChannelsAreChanged += value; }
            remove { onMyChannelsAreChanged -= value; }
        }

        public void RemoveChannelContent(string channelId, string contentId)
        {
            Task.Run(() =>
            {
                channelsDataCache.RemoveChannelContent(channelId, contentId);
            });
        }

        /// <summary>
        /// Clears seven caches on a background task; unlike UpdateVersion it leaves the categories
        /// cache untouched and does not change isReady.
        /// </summary>
        public void ResetData()
        {
            Task.Run(() =>
            {
                channelsDataCache.ResetData();
                myChannelsCache.ResetData();
                discoverySocialDataCache.ResetData();
                tuneMojisDataCache.ResetData();
                podcastDataCache.ResetData();
                radiosDataCache.ResetData();
                discoveryMusicCache.ResetData();
            });
        }

        /// <summary>
        /// Returns the categories cache result as it is, possibly null, while the filtered overload
        /// turns null into an empty list.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Category> GetPredictiveCategoryItems()
        {
	        return categoriesDataCache.GetCategories();
        }

        public System.Collections.Generic.IEnumerable<Bellalix.Models.Server.Predictive.PredictiveItemMusic> GetPredictiveMusicItems()
        {
	        return categoriesDataCache.GetMusicItems();
        }

        public System.Collections.Generic.IEnumerable<Bellalix.Models.Server.Predictive.PredictiveItemRadioPodcast> GetPredictiveRadioItems()
        {
	        return categoriesDataCache.GetRadioItems();
        }

        public System.Collections.Generic.IEnumerable<Bellalix.Models.Server.Predictive.PredictiveItemRadioPodcast> GetPredictivePodcastItems()
        {
	        return categoriesDataCache.GetPodcastItems();
        }

        public System.Collections.Generic.IEnumerable<Bellalix.Models.Server.Predictive.PredictiveItemTunemoji> GetPredictiveTunemojiItems()
        {
	        return categoriesDataCache.GetTunemojiItems();
        }

        /// <summary>
        /// Unlike the Upload overloads, this and the three methods below call the categories cache
        /// synchronously on the caller's thread.
        /// </summary>
        public void UploadMusic(System.Collections.Generic.IEnumerable<Bellalix.Models.Server.Predictive.PredictiveItemMusic> musicItems)
        {
            categoriesDataCache.UploadMusic(musicItems);
        }

        public void UploadRadio(System.Collections.Generic.IEnumerable<Bellalix.Models.Server.Predictive.PredictiveItemRadioPodcast> radioItems)
        {
            categoriesDataCache.UploadRadio(radioItems);
        }

        public void UploadPodcast(System.Collections.Generic.IEnumerable<Bellalix.Models.Server.Predictive.PredictiveItemRadioPodcast> podcastItems)
        {
            categoriesDataCache.UploadPodcast(podcastItems);
        }

        public void UploadTunemoji(System.Collections.Generic.IEnumerable<Bellalix.Models.Server.Predictive.PredictiveItemTunemoji> tunemojiItems)
        {
            categoriesDataCache.UploadTunemoji(tunemojiItems);
        }

        /// <summary>
        /// Returns an empty list when the cache has no categories. The ToList call evaluates the
        /// filter at once, so a null filterString (Regex.Escape throws ArgumentNullException) or a
        /// null Name fails inside this method.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Category> GetPredictiveCategoryItems(string filterString)
        {
			var categories = categoriesDataCache.GetCategories();
			var retCategories = new System.Collections.Generic.List<Category>();
			if (categories != null)
			{
				// Escaping makes the filter a literal substring match, and IgnoreCase makes the
				// ToLower call redundant for matching. Example: filter "rock" matches "Classic
				// Rock"; an empty filter matches every category.
				retCategories = categories.Where(item =>
				       		System.Text.RegularExpressions.Regex.IsMatch(item.Name.ToLower(), System.Text.RegularExpressions.Regex.Escape(filterString), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant)
						).ToList();
            }
            return retCategories;
        }

        public System.Collections.Generic.IEnumerable<Bellalix.Models.Server.Predictive.PredictiveItemMusic> GetPredictiveMusicItems(string filterString)
        {
	        var musicItems = categoriesDataCache.GetMusicItems();
			var retMusicItems = new System.Collections.Generic.List<Bellalix.Models.Server.Predictive.PredictiveItemMusic>();
			if (musicItems != null)
			{
				retMusicItems = musicItems.Where(item =>
				       		System.Text.RegularExpressions.Regex.IsMatch(item.Name.ToLower(), System.Text.RegularExpressions.Regex.Escape(filterString), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant)
						).ToList();
            }
            return retMusicItems;
        }

        public System.Collections.Generic.IEnumerable<Bellalix.Models.Server.Predictive.PredictiveItemRadioPodcast> GetPredictiveRadioItems(string filterString)
        {
	        var radioItems = categoriesDataCache.GetRadioItems();
			var retRadioItems = new System.Collections.Generic.List<Bellalix.Models.Server.Predictive.PredictiveItemRadioPodcast>();
			if (radioItems != null)
			{
				retRadioItems = radioItems.Where(item =>
				       		System.Text.RegularExpressions.Regex.IsMatch(item.Name.ToLower(), System.Text.RegularExpressions.Regex.Escape(filterString), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant)
						).ToList();
            }
            return retRadioItems;
        }

        public System.Collections.Generic.IEnumerable<Bellalix.Models.Server.Predictive.PredictiveItemRadioPodcast> GetPredictivePodcastItems(string filterString)
        {
	        var podcastItems = categoriesDataCache.GetPodcastItems();
	        var retPodcastItems = new System.Collections.Generic.List<Bellalix.Models.Server.Predictive.PredictiveItemRadioPodcast>();
	        if (podcastItems != null)
	        {
		        retPodcastItems = podcastItems.Where(item =>
			        System.Text.RegularExpressions.Regex.IsMatch(item.Name.ToLower(), System.Text.RegularExpressions.Regex.Escape(filterString),
				        System.Text.RegularExpressions.RegexOptions.IgnoreCase |
				        System.Text.RegularExpressions.RegexOptions.CultureInvariant)
		        ).ToList();
	        }
	        return retPodcastItems;
        }

        public System.Collections.Generic.IEnumerable<Bellalix.Models.Server.Predictive.PredictiveItemTunemoji> GetPredictiveTunemojiItems(string filterString)
        {
	        var tuneMojiItems = categoriesDataCache.GetTunemojiItems();
			var retTuneMojiItems = new System.Collections.Generic.List<Bellalix.Models.Server.Predictive.PredictiveItemTunemoji>();
			if (tuneMojiItems != null)
			{
				// Tunemoji items are matched on Title instead of Name; the rest of the filtering
				// is the same as for the other predictive lists.
				retTuneMojiItems = tuneMojiItems.Where(item =>
				       		System.Text.RegularExpressions.Regex.IsMatch(item.Title.ToLower(), System.Text.RegularExpressions.Regex.Escape(filterString), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant)
						).ToList();
            }
            return retTuneMojiItems;
        }

        /// <summary>
        /// Compares the stored cache version with the application's current version; on a mismatch
        /// it clears all eight caches, the categories cache included.
        /// </summary>
        private void UpdateVersion()
        {
            if (Mivalor.Logic.Settings.VersionCacheChannels != auxiliarMethods.CurrentVersion)
            {
                myChannelsCache.ResetData();
                channelsDataCache.ResetData();
                categoriesDataCache.ResetData();
                tuneMojisDataCache.ResetData();
                discoverySocialDataCache.ResetData();
                radiosDataCache.ResetData();
                podcastDataCache.ResetData();
                discoveryMusicCache.ResetData();
                // Storing the current version afterwards means the next Load skips the reset until
                // the version changes again.
                Mivalor.Logic.Settings.VersionCacheChannels = auxiliarMethods.CurrentVersion;
            }
        }
    }
}
