/*
 * Token refresh contract: RefreshToken returns a Token, and outcomes are also published through
 * separate events for refreshed, not refreshed and mandatory update.
 */
using System;
using Bellalix.Models.Server.Users;
using System.Threading.Tasks;

namespace Bellalix.ServerConnection.Managers
{
    public interface ITokenManager
    {
        event EventHandler<Token> OnTokenRefreshed;
        event EventHandler OnTokenNotRefresh;
        event EventHandler OnMandatoryUpdate;

        Task<Token> RefreshToken(Token token);
    }
}
