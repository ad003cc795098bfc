/*
 * Recommended channel lookup using the IConnectionManager token setup; Get uses ChannelType.Any
 * when no type is passed.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Bellalix.ServerConnection.Managers
{
    public interface IConnectionRecommendedManager : IConnectionManager
    {
        Task<IEnumerable<ChannelData>> Get(ChannelType channelType = ChannelType.Any);
    }
}
