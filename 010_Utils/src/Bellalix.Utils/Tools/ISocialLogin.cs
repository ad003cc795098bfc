/*
 * Starts a Facebook login, optionally from a given view controller object, logs out of Facebook or
 * Google, and raises OnLoged with the resulting SocialConnection.
 */
using System;
using Bellalix.Models.ServerConnection.Server;

namespace Bellalix.Utils.Tools
{
    public interface ISocialLogin
    {
        event EventHandler<SocialConnection> OnLoged;
            
        void LoginWithFacebook();
        void LoginWithFacebook(object viewController);
        void LogoutFacebook();
        void LogoutGoogle();
    }
}
