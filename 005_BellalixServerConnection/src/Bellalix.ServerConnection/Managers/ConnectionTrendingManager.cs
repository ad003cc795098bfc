/*
 * Fetches trending channels, either overall or local, from the channels server. Both methods send
 * the channel type as an integer query value and return the envelope's Data list, or null when no
 * response object comes back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Services.Analytics;
using Bellalix.Utils;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.Tools;
using Bellalix.Models.Server.Channels.NewModels;

namespace Bellalix.ServerConnection.Managers
{
    public class ConnectionTrendingManager : ConnectionManagerBase, IConnectionTrendingManager
    {
        public ConnectionTrendingManager(ITokenManager tokenManager, ILogService logService, INetworkChecker networkChecker, ILocalize localize, IAnalyticsManager analyticsManager, IUserDialogs userDialogs, IConsoleWriter consoleWriter)
            : base(tokenManager, logService, networkChecker, localize, analyticsManager, userDialogs, consoleWriter)
        {            
        }

        public async Task<IEnumerable<ChannelData>> GetTrendingChannels(ChannelType channelType = ChannelType.Unknown)
        {
            // With the default Unknown, the type is still sent as its integer value instead of
            // being left out.
            var result = await Get<GenericModel<List<ChannelData>>>(
                string.Format("trending?type={0}", ((int)channelType)));

            return result?.Data;
        }

        public async Task<IEnumerable<ChannelData>> GetLocalChannels(ChannelType channelType = ChannelType.Unknown)
        {
            // Same request shape as the overall trending call, but sent to trending/local.
            var result = await Get<GenericModel<List<ChannelData>>>(
                string.Format("trending/local?type={0}",  ((int)channelType)));

            return result?.Data;
        }

        protected override string GetCurrentServerUrl()
        {
            // Returns the same channels server root as the other managers here.
            return ServerApiEnd.Channels();
        }
    }
}
