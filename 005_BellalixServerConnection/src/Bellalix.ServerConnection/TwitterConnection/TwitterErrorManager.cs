/*
 * Turns a 401 Unauthorized from a Twitter request into a ResetAccount event. Every other status
 * code is ignored, and nothing happens if no handler is subscribed.
 */
using System;
using System.Net;
using LinqToTwitter;

namespace Bellalix.ServerConnection.TwitterConnection
{
    public class TwitterErrorManager : ITwitterErrorManager
    {
        public event EventHandler ResetAccount;

        public void CheckError(TwitterQueryException exception)
        {
            if (exception.StatusCode == HttpStatusCode.Unauthorized)
            {
                ResetAccount?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
