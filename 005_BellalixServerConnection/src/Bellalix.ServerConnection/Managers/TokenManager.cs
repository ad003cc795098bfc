/*
 * Refreshes tokens through the refresh operation so that concurrent callers share one attempt.
 * Under a lock, it records which access token is being refreshed and the task doing it, and hands
 * that task to every caller presenting the same access token. On success, OnTokenRefreshed fires
 * with the new token. On failure, the marker is cleared so a later call tries again, a 426 reply
 * raises the mandatory update event, and OnTokenNotRefresh fires.
 */
using System;
using System.Threading.Tasks;
using Bellalix.Models.Server.Users;
using Bellalix.ServerConnection.Operations;

namespace Bellalix.ServerConnection.Managers
{
    public class TokenManager : ITokenManager
    {
        private readonly IRefreshTokenOperation refreshTokenOperation;
        private readonly object sync = new object();
        private string refreshingToken;
        private Task<Token> refreshTask;

        public TokenManager(IRefreshTokenOperation refreshTokenOperation)
        {
            this.refreshTokenOperation = refreshTokenOperation;
        }

        public event EventHandler<Token> OnTokenRefreshed;

        public event EventHandler OnTokenNotRefresh;

        public event EventHandler OnMandatoryUpdate;

        public Task<Token> RefreshToken(Token token)
        {
            if (token?.RefreshToken == null)
            {
                return Task.FromResult<Token>(null);
            }

            lock (sync)
            {
                // A different access token starts a new refresh; the same one reuses the pending
                // or finished task. After a success, callers still holding the old token get the
                // new one without another request.
                if (refreshingToken != token.AccessToken)
                {
                    refreshingToken = token.AccessToken;
                    refreshTask = Refresh(token);
                }

                return refreshTask;
            }
        }

        public void MandatoryUpdate()
        {
            OnMandatoryUpdate?.Invoke(this, EventArgs.Empty);
        }

        private async Task<Token> Refresh(Token token)
        {
            var result = await refreshTokenOperation.RefreshToken(token);
            if (result?.Error?.IsValid == true && result.Data?.AccessToken != null)
            {
                OnTokenRefreshed?.Invoke(this, result.Data);
                return result.Data;
            }

            lock (sync)
            {
                refreshingToken = null;
            }

            if (result?.Error?.ErrorMessage?.StartsWith("426 ") == true)
            {
                MandatoryUpdate();
            }

            OnTokenNotRefresh?.Invoke(this, EventArgs.Empty);
            return null;
        }
    }
}
