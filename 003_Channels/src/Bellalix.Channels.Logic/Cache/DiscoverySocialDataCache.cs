/*
 * Keeps a mapping from set names to lists of channel ids, saved as JSON under one settings key,
 * and turns those ids back into Channel objects through the shared MyChannelsCache dictionary each
 * time DictionaryDiscoverySocial is read. SetData accepts full channels, registers any missing
 * ones in the given DataStorage and in the shared dictionary, and stores only their ids. Call
 * order: SetUp first, then Initialize, SetData or ResetData before reading, because the id
 * dictionary is null until one of them runs.
 */
using System.Collections.Generic;
using System.Linq;
using Bellalix.Models.Channels;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Bellalix.Channels.Logic.Cache
{
    public class DiscoverySocialDataCache : IDiscoverySocialDataCache, ICacheManager
    {
        private ISettings cache;

        private IDictionary<string, IList<string>> dictionaryDiscoverySocial;

        private DataStorage dataStorage;

        private const string DiscoverySocial = "discovery_social_key";

        /// <summary>
        /// Flattens every set into one sequence and keeps duplicates when an id appears in several
        /// sets; MyChannelsCache uses this to decide which channels to keep.
        /// </summary>
        public IEnumerable<string> GetSocialDataIds()
        {
            return this.dictionaryDiscoverySocial.Values.SelectMany(d => d);
        }

        /// <summary>
        /// Builds a new dictionary on each read. Ids missing from the shared dictionary are
        /// skipped, so lists can be shorter than the stored ids: for stored {"x":["1","2"]} with
        /// only "1" cached, the result is {"x":[channel 1]}. If the shared dictionary is null, the
        /// result is empty.
        /// </summary>
        public IDictionary<string, IList<Channel>> DictionaryDiscoverySocial
        {
            get
            {
                Dictionary<string, IList<Channel>> resultado = new Dictionary<string, IList<Channel>>();
                if (MyChannelsCache.Channels != null)
                {
                    foreach (var channelSetKey in this.dictionaryDiscoverySocial.Keys)
                    {
                        List<Channel> channelList = new List<Channel>();
                        foreach (var channelId in this.dictionaryDiscoverySocial[channelSetKey])
                        {
                            if (MyChannelsCache.Channels.ContainsKey(channelId))
                            {
                                channelList.Add(MyChannelsCache.Channels[channelId]);
                            }
                        }
                        resultado.Add(channelSetKey, channelList);
                    }
                }
                return resultado;
            }

        }

        public void Initialize()
        {
            var serializedTuneMojis = cache.GetValueOrDefault(DiscoverySocial, string.Empty);

            // Covers both a missing key and the empty string written by ResetData.
            if (!string.IsNullOrWhiteSpace(serializedTuneMojis))
            {
                dictionaryDiscoverySocial = JsonConvert.DeserializeObject<IDictionary<string, IList<string>>>(serializedTuneMojis);
            }
            else
            {
                this.dictionaryDiscoverySocial = new Dictionary<string, IList<string>>();
            }
        }

        public void ResetData()
        {
            this.cache.AddOrUpdateValue(DiscoverySocial, string.Empty);
            this.dictionaryDiscoverySocial = new Dictionary<string, IList<string>>();
        }

        /// <summary>
        /// Channels already present in DataStorage or in the shared dictionary are not replaced by
        /// the new objects. An id repeated within a list is recorded twice in the id list but
        /// registered only once.
        /// </summary>
        public void SetData(IDictionary<string, IList<Channel>> dictionaryDiscoverySocial, DataStorage dataStorage)
        {
            this.dataStorage = dataStorage;
            var dictionarySocialIds = new Dictionary<string, IList<string>>();
            foreach (var channelResultadoKey in dictionaryDiscoverySocial.Keys)
            {
                IList<string> channelsIds = new List<string>();
                foreach (var channel in dictionaryDiscoverySocial[channelResultadoKey])
                {
                    channelsIds.Add(channel.Id);
                    if (!this.dataStorage.Channels.ContainsKey(channel.Id))
                    {
                        this.dataStorage.Channels.Add(channel.Id, channel);
                    }
                    if (!MyChannelsCache.Channels.ContainsKey(channel.Id)) 
                    {
                        MyChannelsCache.Channels.TryAdd(channel.Id, channel);
                    }
                }
                dictionarySocialIds.Add(channelResultadoKey, channelsIds);
            }

            // The store is written before the in-memory mapping is swapped, and both hold the same
            // ids afterwards.
            var serializedTuneMojis = JsonConvert.SerializeObject(dictionarySocialIds);
            cache.AddOrUpdateValue(DiscoverySocial, serializedTuneMojis);
            this.dictionaryDiscoverySocial = dictionarySocialIds;
        }

        public void SetUp(ISettings appSettings)
        {
            this.cache = appSettings;
        }


    }
}
