/*
 * Android Facebook login for the shared FacebookManager. The constructor builds the OAuth service
 * description once. Login hands it and a view to the injected social login. The one-time OnLogin
 * handler turns the returned account's access token into a Facebook connection, or reports null
 * when no account came back.
 */
using Bellalix.ServerConnection.FacebookConnection;
using Bellalix.ServerConnection.Operations;
using Bellalix.Services.Analytics;
using Bellalix.Utils.LogServices;
using System;
using Xamarin.Auth;
using Xamarin.Social;
using Bellalix.ServerConnection.Managers.SocialMedia;
using Xamarin.Social.Services;
using Bellalix.Models.ServerConnection.Server;
using Bellalix.Models.Server.Channels;

namespace FenlaFen.ServerConnection.Droid.FacebookConnection
{
    class FacebookManagerRenderer : FacebookManager
    {
        private Service facebookService;

        public FacebookManagerRenderer(ILogService logService, ISocialLogin socialLogin, IAnalyticsManager analyticsManager) : base(logService, socialLogin, analyticsManager)
        {
            facebookService = new FacebookService
            {
                AuthorizeUrl = new Uri("https://m.facebook.com/dialog/oauth/"),
                ClientId = FacebookData.AppId,
                Scope = "publish_actions,manage_pages,publish_pages,user_posts",
                RedirectUrl = new Uri(FacebookData.RedirectUrl)
            };
        }

        public override void Login(object channelWindowRenderer)
        {
            // Removing before adding means repeated Login calls never leave the handler subscribed
            // twice, which would raise onLogin twice for one sign-in.
            socialLogin.OnLogin -= OnLogin;
            socialLogin.OnLogin += OnLogin;
            socialLogin.Login(channelWindowRenderer, facebookService);
        }

        private void OnLogin(object sender, object socialAccount)
        {
            // Detaches at once so this handler answers only the login it started.
            socialLogin.OnLogin -= OnLogin;

            var facebookAccount = socialAccount as Account;

            // With the compound OR, isLogged stays true after a later attempt that returns no
            // account.
            isLogged |= facebookAccount != null;

            if (facebookAccount != null)
            {
                // Reads the token by its access_token key with no fallback.
                var facebookConnection = CreateConnection(facebookAccount.Properties["access_token"], ChannelSubscriptionTypes.Facebook);
                onLogin(this, facebookConnection);
            }
            else onLogin(this, null);
        }
    }
}
