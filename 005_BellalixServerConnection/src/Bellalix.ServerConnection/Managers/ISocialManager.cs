/*
 * Shared social-network base: T is the payload type of OnDataRetrieved, login and comment results
 * use the fixed SocialConnection and BuzzAsset payloads, and Login takes an untyped renderer
 * object.
 */
using System;
using Bellalix.Models.ServerConnection.Server;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Users;

namespace Bellalix.ServerConnection.Managers
{
    public interface ISocialManager<T>
    {
        event EventHandler<T> OnDataRetrieved;
        event EventHandler<SocialConnection> OnLogin;
        event EventHandler<BuzzAsset> OnCommentsRetrieved;
        void Login(object channelWindowRenderer);
        void SetCurrentAccount(Identity identity);
    }
}
