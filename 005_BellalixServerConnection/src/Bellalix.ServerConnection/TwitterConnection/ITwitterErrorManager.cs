/*
 * Inspects a LinqToTwitter TwitterQueryException and exposes a ResetAccount event that carries no
 * event data.
 */
using System;
using LinqToTwitter;

namespace Bellalix.ServerConnection.TwitterConnection
{
    public interface ITwitterErrorManager
    {
        event EventHandler ResetAccount;
        void CheckError(TwitterQueryException exception);
    }
}
