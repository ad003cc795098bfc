/*
 * Android Instagram login for the shared InstagramManager. The constructor fills an
 * InstagramService with the client id, scopes and OAuth URLs. Login passes that service and a view
 * to the injected social login. The one-time OnLogin handler builds an Instagram connection from
 * the account's access token, or reports null when no account arrives.
 */
using Bellalix.ServerConnection.InstagramConnection;
using Bellalix.ServerConnection.Managers.SocialMedia;
using Bellalix.ServerConnection.Operations;
using Bellalix.Services.Analytics;
using Bellalix.Utils.LogServices;
using FenlaFen.Droid.ServerConnection.CustomServices;
using Xamarin.Auth;
using Xamarin.Social;

namespace FenlaFen.ServerConnection.Droid.InstagramConnection
{
    class InstagramManagerRenderer : InstagramManager
    {
        private Service instagramService;

        public InstagramManagerRenderer(ISocialLogin instagramLogin, ILogService logService, IAnalyticsManager analyticsManager) : base(logService, instagramLogin, analyticsManager)
        {
            // The URL strings are turned into Uri objects only when the service asks for its
            // authenticator, so malformed values fail at login time.
            instagramService = new InstagramService
            {
                CliendId = InstagramData.ClienId,
                Scope = "public_content likes comments",
                AuthorizedUrl = "https://api.instagram.com/oauth/authorize/",
                RedirectUrl = "http://www.facebook.com/connect/login_success.html"
            };
        }

        public override void Login(object channelWindowRenderer)
        {
            // Unsubscribing first keeps a repeated Login from attaching OnLogin twice.
            socialLogin.OnLogin -= OnLogin;
            socialLogin.OnLogin += OnLogin;
            socialLogin.Login(channelWindowRenderer, instagramService);
        }

        private void OnLogin(object sender, object socialAccount)
        {
            // Removed before anything else so this handler serves a single login reply.
            socialLogin.OnLogin -= OnLogin;

            var instagramAccount = socialAccount as Account;

            // Never resets to false; one successful login keeps isLogged set.
            isLogged |= instagramAccount != null;

            if (instagramAccount != null)
            {
                // Reads the token by its access_token key with no fallback.
                var facebookConnection = CreateConnection(instagramAccount.Properties["access_token"], Bellalix.Models.Server.Channels.ChannelSubscriptionTypes.Instagram);
                onLogin(this, facebookConnection);
            }
            else onLogin(this, null);
        }
    }
}
