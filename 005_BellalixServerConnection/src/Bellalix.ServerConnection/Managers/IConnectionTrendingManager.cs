/*
 * Trending and local channel lists on top of IConnectionManager; each call can filter by
 * ChannelType and uses ChannelType.Any when none is passed.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Bellalix.ServerConnection.Managers
{
    public interface IConnectionTrendingManager : IConnectionManager
    {
        Task<IEnumerable<ChannelData>> GetTrendingChannels(ChannelType channelType = ChannelType.Any);
        Task<IEnumerable<ChannelData>> GetLocalChannels(ChannelType channelType = ChannelType.Any);
    }
}
