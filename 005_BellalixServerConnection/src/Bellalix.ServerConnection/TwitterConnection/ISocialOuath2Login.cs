/*
 * Login contract where SetLogin takes an untyped account object, IsLogged answers synchronously,
 * and OnLogin carries no event data.
 */
using Bellalix.Models.ServerConnection.Server;
using System;

namespace Bellalix.ServerConnection.TwitterConnection
{
    public interface ISocialOuath2Login
    {
        event EventHandler OnLogin;
        void SetLogin(object account);
        bool IsLogged();
        void Login(object channelWindow);
        void ResetAccount();
    }
}
