/*
 * Loads the current stories as channel data from the channels server's Stories path and returns
 * the list taken from the response envelope.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Bellalix.Models.Server.Channels;
using Bellalix.Services.Analytics;
using Bellalix.Utils;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.Tools;
using Bellalix.Models.Server.Channels.NewModels;

namespace Bellalix.ServerConnection.Managers
{
    public class ConnectionStoriesManager : ConnectionManagerBase, IConnectionStoriesManager
    {
        public ConnectionStoriesManager(ITokenManager tokenManager, ILogService logService, INetworkChecker networkChecker, ILocalize localize, IAnalyticsManager analyticsManager, IUserDialogs userDialogs, IConsoleWriter consoleWriter)
            : base(tokenManager, logService, networkChecker, localize, analyticsManager, userDialogs, consoleWriter)
        {
        }

        public async Task<IEnumerable<ChannelData>> GetStories()
        {
            // The path takes no query parameters. The list returned is the envelope's Data.
            var result = await Get<GenericModel<List<ChannelData>>>("Stories");
            return result.Data;
        }

        protected override string GetCurrentServerUrl()
        {
            // Shares the ServerApiEnd.Channels() root with the other managers in this set.
            return ServerApiEnd.Channels();
        }
    }
}
