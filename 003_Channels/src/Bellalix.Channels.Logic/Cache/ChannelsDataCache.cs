/*
 * Works on the channel dictionary owned by MyChannelsCache instead of keeping its own, and writes
 * single channels as type-tagged JSON under "channel_{id}", the key format MyChannelsCache reads
 * back in its Initialize. SetUp must supply the store before UpdateData, RemoveChannelContent or
 * ResetData is called; Initialize does nothing. RemoveChannelContent and UpdateData both end by
 * replacing the dictionary entry and rewriting that channel's key.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Bellalix.Channels.Logic.Cache.Model;
using Bellalix.Models.Channels;
using Bellalix.Utils;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.Tools;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Bellalix.Channels.Logic.Cache
{
    public class ChannelsDataCache : IChannelsDataCache, ICacheManager
    {
        private readonly IDataComparer dataComparer;

        private readonly IAssetSimplifiedFactory assetSimplifiedFactory;

        /// <summary>
        /// Object type names are written into the JSON so derived types come back as themselves;
        /// MyChannelsCache deserializes channel keys with the same setting, and both sides must
        /// match for that to work.
        /// </summary>
        private readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Objects
        };

        private ISettings cache;

        private const string ChannelsTimestampKey = "channels_date_key";

        public ChannelsDataCache(IDataComparer dataComparer, IAssetSimplifiedFactory assetSimplifiedFactory)
        {
            this.dataComparer = dataComparer;
            this.assetSimplifiedFactory = assetSimplifiedFactory;
        }

        public void SetUp(ISettings appSettings)
        {
            cache = appSettings;
        }

        public void Initialize()
        {
            //Nothing
        }

        /// <summary>
        /// Returns null for an unknown id instead of throwing.
        /// </summary>
        public Channel GetChannel(string id)
        {
            if (MyChannelsCache.Channels.ContainsKey(id))
            {
                return MyChannelsCache.Channels[id];
            }
            return null;
        }

        /// <summary>
        /// Removes only the first asset whose Id matches, then goes through UpdateData so memory
        /// and store change together; an unknown channel or content id does nothing.
        /// </summary>
        public void RemoveChannelContent(string channelId, string contentId)
        {
            if (MyChannelsCache.Channels.ContainsKey(channelId))
            {
                var channel = MyChannelsCache.Channels[channelId];
                var content = channel.Assets.FirstOrDefault(a => a.Id == contentId);
                if (content != null)
                {
                    channel.Assets.Remove(content);
                    UpdateData(channel);
                }
            }
        }

        /// <summary>
        /// Only the timestamp key is blanked; channel entries and channel keys are left as they
        /// are.
        /// </summary>
        public void ResetData()
        {
            cache.AddOrUpdateValue(ChannelsTimestampKey, string.Empty);
        }

        /// <summary>
        /// An incoming channel with no assets inherits the cached entry's assets before replacing
        /// it, so an update without content keeps stored content. For example, cached "a" has 3
        /// assets and incoming "a" has 0: the incoming object gets those 3, replaces the entry, and
        /// is written under "channel_a". A channel not yet cached is simply added.
        /// </summary>
        public void UpdateData(Channel channel)
        {
            if (channel != null && MyChannelsCache.Channels.ContainsKey(channel.Id))
            {
                if (!channel.Assets.Any())
                {
                    //For complete 
                    channel.Assets.AddRange(MyChannelsCache.Channels[channel.Id].Assets);
                }
                Channel previusChannel;
                MyChannelsCache.Channels.TryRemove(channel.Id, out previusChannel);
            }
            if (MyChannelsCache.Channels != null && channel != null)
            {
                MyChannelsCache.Channels.TryAdd(channel.Id, channel);
                string channelsCacheKey = string.Format("channel_{0}", channel.Id);
                // The copy returned by Clone is what gets serialized, not the live object in the
                // dictionary.
                Channel channelToStore = channel.Clone();

                string serializedChannel = JsonConvert.SerializeObject(channelToStore, settings);
                cache.AddOrUpdateValue(channelsCacheKey, serializedChannel);
            }
        }
    }
}
