/*
 * Asks the user server for a new access token by posting the stored refresh token as an OAuth
 * form. The request goes through the shared ConnectionManagerBase plumbing, aimed at the users API
 * root.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Bellalix.Models.Server.Channels.NewModels;
using Bellalix.Models.Server.Users;
using Bellalix.ServerConnection.Managers;
using Bellalix.Services.Analytics;
using Bellalix.Utils;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.Tools;

namespace Bellalix.ServerConnection.Operations
{
    public class RefreshTokenOperation : ConnectionManagerBase, IRefreshTokenOperation
    {
        public RefreshTokenOperation(ILogService logService, INetworkChecker networkChecker, ILocalize localize,
                                     IAnalyticsManager analyticsManager, IUserDialogs userDialogs, IConsoleWriter consoleWriter)
            : base(null, logService, networkChecker, localize, analyticsManager, userDialogs, consoleWriter)
        {
        }

        public Task<GenericModel<Token>> RefreshToken(Token session)
        {
            // The body is form-urlencoded as grant_type and refresh_token pairs. A null session
            // throws NullReferenceException here, before any request is built.
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "grant_type", "refresh_token" },
                { "refresh_token", session.RefreshToken }
            });

            return Post<GenericModel<Token>>("oauth/token", form);
        }

        /// <summary>
        /// Points this operation at the users API root taken from ServerApiEnd.
        /// </summary>
        protected override string GetCurrentServerUrl()
        {
            return ServerApiEnd.Users();
        }
    }
}
