/*
 * Cache contract for single channels: lookup by id, updating a stored channel, and removing one
 * content item from a channel.
 */
using Bellalix.Models.Channels;

namespace Bellalix.Channels.Logic.Cache
{
    public interface IChannelsDataCache : ICacheManager
    {
        Channel GetChannel(string id);

        void UpdateData(Channel channel);

        void RemoveChannelContent(string channelId, string contentId);
    }
}
