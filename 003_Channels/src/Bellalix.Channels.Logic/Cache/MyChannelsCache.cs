/*
 * Owns the static Channels dictionary that the other caches in this namespace read and write. It
 * saves channel data in two layers: a RawDataStorage index of ids under my_channels_key, and each
 * channel as type-tagged JSON under channel_{id}. SetUp creates empty state; Initialize loads the
 * index, then each listed channel, builds the DataStorage, and prunes unreferenced channels on a
 * background task. Upload(DataStorage) checks the data, records whether MyChannels changed, and
 * rewrites the index and every channel; Upload(Channel) writes a single channel. SetUp must
 * precede every other call, and because Channels is static, calling SetUp again replaces the
 * dictionary every cache sees.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellalix.Channels.Logic.Cache.Model;
using Bellalix.Models.Channels;
using Bellalix.Utils;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.Tools;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;
using XLabs.Ioc;

namespace Bellalix.Channels.Logic.Cache
{
    public class MyChannelsCache : IMyChannelsCache, ICacheManager
    {
        /// <summary>
        /// Shared by all instances and by ChannelsDataCache and DiscoverySocialDataCache; it is a
        /// ConcurrentDictionary because RemoveUnusedChannels removes entries from a background
        /// task.
        /// </summary>
        internal static ConcurrentDictionary<string, Channel> Channels { get; private set; } 

        /// <summary>
        /// ChannelsDataCache and RemoveUnusedChannels build the same key with a literal
        /// "channel_{0}", so changing this string means changing those too.
        /// </summary>
        public const string ChannelKey = "channel_{0}";

        private readonly IDataComparer dataComparer;

        private readonly ILogService logService;

        private readonly IChannelSimplifiedFactory channelSimplifiedFactory;

        private readonly IDiscoverySocialDataCache discoverySocialDataCache;

        private readonly IDiscoveryMusicCache discoveryMusicCache;

        private readonly IPodcastDataCache podcastDataCache;

        private readonly IRadiosDataCache radiosDataCache;

        private readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Objects
        };

        private IDictionary<string, DateTime> channelsTimes;

        private ISettings cache;

        /// <summary>
        /// Set by Upload(DataStorage) and read and cleared by ShouldUploadMychannels.
        /// </summary>
        private bool myChannelsAreChanged;

        /// <summary>
        /// Holds only ids; this is the form written under MyChannelsKey, while full channels live
        /// under their own keys.
        /// </summary>
        private RawDataStorage rawDataStorage;

        private DataStorage dataStorage;

        private const string MyChannelsKey = "my_channels_key";

        public MyChannelsCache(IDataComparer dataComparer, ILogService logService,
                                IChannelSimplifiedFactory channelSimplifiedFactory,
                                IDiscoverySocialDataCache discoverySocialDataCache,
                                IDiscoveryMusicCache discoveryMusicCache,
                                IPodcastDataCache podcastDataCache,
                                IRadiosDataCache radiosDataCache)
        {
            this.dataComparer = dataComparer;
            this.logService = logService;
            this.channelSimplifiedFactory = channelSimplifiedFactory;
            this.discoverySocialDataCache = discoverySocialDataCache;
            this.discoveryMusicCache = discoveryMusicCache;
            this.podcastDataCache = podcastDataCache;
            this.radiosDataCache = radiosDataCache;
        }

        public void SetUp(ISettings appSettings)
        {
            cache = appSettings;

            rawDataStorage = new RawDataStorage();
            Channels = new ConcurrentDictionary<string, Channel>();
            channelsTimes = new Dictionary<string, DateTime>();
            dataStorage = new DataStorage(rawDataStorage, Channels);
        }

        public void Initialize()
        {
            // If the index is blank, the empty RawDataStorage from SetUp is used, so this relies
            // on SetUp having run.
            string serializedChannels = cache.GetValueOrDefault(MyChannelsKey, string.Empty);

            if (!string.IsNullOrWhiteSpace(serializedChannels))
            {
                rawDataStorage = JsonConvert.DeserializeObject<RawDataStorage>(serializedChannels);
            }
            var channelsIds = rawDataStorage.Channels.ToArray();
            foreach (string channelId in channelsIds)
            {
                string channelKey = String.Format(ChannelKey, channelId);
                var serializedChannel = cache.GetValueOrDefault(channelKey, string.Empty);
                // A channel whose key comes back null is left out, so the index can list more ids
                // than are loaded.
                var channel = JsonConvert.DeserializeObject<Channel>(serializedChannel, settings);
                if (channel != null)
                {
                    Channels.TryAdd(channelId, channel);
                }
            }
            dataStorage = new DataStorage(rawDataStorage, Channels);

            // Runs without being awaited, so Initialize returns before pruning ends; it queries
            // the social, music, podcast and radio caches, so they need their ids loaded by then.
            Task.Run(() => RemoveUnusedChannels());
        }

        public DataStorage GetDataStorage()
        {
            return dataStorage;
        }

        /// <summary>
        /// Data that fails IsDataCorrupted is dropped silently. Otherwise the old and new
        /// MyChannels lists are reduced by channelSimplifiedFactory and compared with dataComparer
        /// before being stored.
        /// </summary>
        public void Upload(DataStorage newChannelsData)
        {
            if (IsDataCorrupted(newChannelsData))
            {
                return;
            }
            myChannelsAreChanged =
                !dataComparer.AreTheSame(channelSimplifiedFactory.Create(dataStorage.MyChannels),
                    channelSimplifiedFactory.Create(newChannelsData.MyChannels));

            this.StoreData(newChannelsData);
        }

        /// <summary>
        /// Stamps LastOpened, replaces the entry in dataStorage.Channels, and writes the channel
        /// key. The id is not added to the index, so a new channel is only reloaded by Initialize
        /// after a later StoreData lists it. A serialization error is written to the console and
        /// swallowed, leaving memory updated but the store unchanged.
        /// </summary>
        public void Upload(Channel updatedChannel)
        {
            updatedChannel.LastOpened = DateTime.Now;
            if (this.dataStorage.Channels.ContainsKey(updatedChannel.Id))
            {
                this.dataStorage.Channels.Remove(updatedChannel.Id);
                this.dataStorage.Channels.Add(updatedChannel.Id, updatedChannel);
            }
            else
            {
                this.dataStorage.Channels.Add(updatedChannel.Id, updatedChannel);
            }

            var channelsCacheKey = string.Format(ChannelKey, updatedChannel.Id);
            try
            {
                var serializedChannel = JsonConvert.SerializeObject(updatedChannel,
                    settings);
                this.cache.AddOrUpdateValue(channelsCacheKey, serializedChannel);
            }
            catch (Exception ex)
            {
                Resolver.Resolve<IConsoleWriter>().Write(ex.Message);
            }
        }

        /// <summary>
        /// Read-once flag: returns true at most once for each detected change.
        /// </summary>
        public bool ShouldUploadMychannels()
        {
            bool shouldUpload = this.myChannelsAreChanged;
            this.myChannelsAreChanged = false;
            return shouldUpload;
        }


        /// <summary>
        /// Removes the key of every channel in the shared dictionary before replacing the
        /// dictionary, since those keys could not be found once the ids are gone.
        /// </summary>
        public void ResetData()
        {
            this.cache.AddOrUpdateValue(MyChannelsKey, string.Empty);
            this.rawDataStorage = new RawDataStorage();

            foreach (var channelKey in Channels.Keys)
            {
                var cacheKey = String.Format(ChannelKey, channelKey);
                cache.Remove(cacheKey);
            }
            Channels = new ConcurrentDictionary<string, Channel>();

            this.dataStorage = new DataStorage(rawDataStorage, Channels);
        }

        /// <summary>
        /// StoreData dereferences Profile and CurrentChannel(), so this check keeps nulls there
        /// from reaching it; Magazines, TopChannels and Stories are not checked but are also
        /// dereferenced.
        /// </summary>
        private bool IsDataCorrupted(DataStorage newChannelsData)
        {
            return newChannelsData.Profile == null ||
                 newChannelsData.CurrentChannel() == null ||
                 newChannelsData.MyChannels == null;
        }

        /// <summary>
        /// Replaces dataStorage, rebuilds the id index from the new data and saves it, then writes
        /// each channel.
        /// </summary>
        private void StoreData(DataStorage newChannelsData)
        {
            dataStorage = newChannelsData;

            this.rawDataStorage.Magazines =
                    newChannelsData.Magazines.Select(c => c.Id).ToList();
            this.rawDataStorage.MyChannels =
                    newChannelsData.MyChannels.Select(c => c.Id).ToList();
            this.rawDataStorage.TopChannels =
                    newChannelsData.TopChannels.Select(c => c.Id).ToList();
            this.rawDataStorage.Stories =
                    newChannelsData.Stories.Select(c => c.Id).ToList();
            this.rawDataStorage.Profile = newChannelsData.Profile.Id;
            this.rawDataStorage.CurrentChannel = newChannelsData.CurrentChannel().Id;
            this.rawDataStorage.Channels = newChannelsData.Channels.Keys.ToList();

            string serializedChannels = JsonConvert.SerializeObject(rawDataStorage);
            cache.AddOrUpdateValue(MyChannelsKey, serializedChannels);

            foreach (var channel in newChannelsData.Channels.Keys)
            {
                Channel channelData = newChannelsData.Channels[channel];
                // An already cached channel keeps its LastOpened, and if the new copy has no
                // assets it takes the cached assets.
                if (Channels.ContainsKey(channel))
                {
                    channelData.LastOpened = Channels[channel].LastOpened;
                    if (!channelData.Assets.Any())
                    {
                        //For complete
                        channelData.Assets.Clear();
                        channelData.Assets.AddRange(Channels[channel].Assets);
                    }
                }
                // A channel last opened more than 5 days ago (say 6) has its assets cleared before
                // being written. Because channelData is the object now held in dataStorage, the
                // in-memory copy loses them too.
                if (channelData.LastOpened < DateTime.Now.AddDays(-5))
                { 
                    //Reduce cache
                    channelData.Assets.Clear();
                }
                string channelsCacheKey = String.Format(ChannelKey, channel);
                string serializedChannel = JsonConvert.SerializeObject(channelData, settings);
                cache.AddOrUpdateValue(channelsCacheKey, serializedChannel);
            }
        }

        /// <summary>
        /// The keep set is MyChannels, the profile id, and the ids from the four other caches. Any
        /// indexed id outside it is removed from the shared dictionary and its key deleted, but the
        /// id stays in rawDataStorage.Channels. Example: index [a,b,c], MyChannels [a], profile b,
        /// no other ids: only c is removed.
        /// </summary>
        private void RemoveUnusedChannels()
        {
            var channelsIds = new List<string>(rawDataStorage.MyChannels.ToList());
            if (!String.IsNullOrWhiteSpace(rawDataStorage.Profile))
            {
                channelsIds.Add(rawDataStorage.Profile);
            }
            channelsIds = channelsIds.Concat(discoverySocialDataCache.GetSocialDataIds()).ToList();
            channelsIds = channelsIds.Concat(discoveryMusicCache.GetMusicDataIds()).ToList();
            channelsIds = channelsIds.Concat(podcastDataCache.GetPodcastsIds()).ToList();
            channelsIds = channelsIds.Concat(radiosDataCache.GetRadiosIds()).ToList();

            var currentChannels = rawDataStorage.Channels.ToList();
            foreach (var channelId in currentChannels)
            {
                if (!channelsIds.Contains(channelId))
                {
                    Channel removedChannel;
                    Channels.TryRemove(channelId, out removedChannel);
                    if (removedChannel != null)
                    {
                        var channelKey = String.Format("channel_{0}", removedChannel.Id);
                        cache.Remove(channelKey);
                    }
                }
            }
        }

        private void FillChannelsDictionary(
                                   IDictionary<string, Channel> source, IDictionary<string, Channel> target)
        {
            foreach (string key in source.Keys.ToList())
            {
                target.Add(key, source[key]);
            }
        }
    }
}
