/*
 * Base contract extended by the content, channel, music, recommended, search, trending and
 * registration managers: token and country code are set through setters, token expiry is checked
 * asynchronously, and each manager can build an HttpClient.
 */
using Bellalix.Models.Server.Users;
using System.Net.Http;
using System.Threading.Tasks;

namespace Bellalix.ServerConnection.Managers
{
    public interface IConnectionManager
    {
        void SetToken(Token token);
        void SetCountryCode(string currentCountryCode);
        /// <summary>
        /// automaticRefresh defaults to true when omitted.
        /// </summary>
        Task<bool> CheckTokenExpirationDateAndRefreshIfNecessary(bool automaticRefresh = true);
        HttpClient InitializeHttpClient();
    }
}
