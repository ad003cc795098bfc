/*
 * Fetches recommended channels from the channels server, optionally narrowed by channel type, and
 * returns the list taken from the response envelope.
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
    public class ConnectionRecommendedManager : ConnectionManagerBase, IConnectionRecommendedManager
    {
        public ConnectionRecommendedManager(ITokenManager tokenManager, ILogService logService, INetworkChecker networkChecker, ILocalize localize, IAnalyticsManager analyticsManager, IUserDialogs userDialogs, IConsoleWriter consoleWriter)
            : base(tokenManager, logService, networkChecker, localize, analyticsManager, userDialogs, consoleWriter)
        {
        }

        public async Task<IEnumerable<ChannelData>> Get(ChannelType channelType = ChannelType.Unknown)
        {
            // The type is sent as its integer value, so leaving the default ChannelType.Unknown
            // still sends a type parameter instead of omitting it.
            var newResult= await Get<GenericModel<List<ChannelData>>>(
                string.Format("recommended?type={0}", ((int)channelType)));

            // Yields null when no response object comes back.
            return newResult?.Data;
        }

        protected override string GetCurrentServerUrl()
        {
            return ServerApiEnd.Channels();
        }
    }
}
