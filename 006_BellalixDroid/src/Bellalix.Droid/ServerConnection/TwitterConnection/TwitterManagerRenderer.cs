/*
 * Android Twitter login for the shared TwitterManager. The constructor builds an OAuth 1
 * TwitterService from the app's consumer credentials. Login passes that service and a view to the
 * injected social login, and OnLogin handles the single reply. A returned Xamarin.Auth account is
 * stored locally and copied into the static TwitterLoggedAccount before CreateConnection runs. A
 * null reply is forwarded as a null connection.
 */
using Bellalix.Models.ServerConnection.Server;
using Bellalix.Models.Server.SocialMedia.Twitter;
using Bellalix.ServerConnection.Operations;
using Bellalix.ServerConnection.TwitterConnection;
using Bellalix.Services.Analytics;
using Bellalix.Utils.LogServices;
using System;
using Xamarin.Auth;
using Xamarin.Social;
using Xamarin.Social.Services;

namespace Bellalix.ServerConnection.Droid.TwitterConnection
{
    public class TwitterManagerRenderer : TwitterManager
    {
        private readonly Service twitterService;
        /// <summary>
        /// Last signed-in account. SetLogin sets it and ResetAccount clears it; ResetAccount leaves
        /// the static TwitterLoggedAccount as it is.
        /// </summary>
        private Account account;

        public TwitterManagerRenderer(
            ITwitterContextRetriever twitterContextRetriever,
            ITwitterUserTimelineGetter twitterUserTimelineGetter,
            ITwitterErrorManager twitterErrorManager,
            IRetweetsGetter retweetsGetter,
            ILogService logService,
            ISocialLogin socialLogin,
            ITwitterSearch twitterSearch,
            IAnalyticsManager analyticsManager) : base(twitterContextRetriever, twitterUserTimelineGetter,twitterErrorManager,retweetsGetter, logService, socialLogin, twitterSearch, analyticsManager)
        {
            twitterService = new TwitterService
            {
                ConsumerKey = TwitterData.ConsumerKey,
                ConsumerSecret = TwitterData.ConsumerSecret,
                CallbackUrl = new Uri("https://www.facebook.com/connect/blank.html#_=_")
            };
        }
        
        public override void Login(object channelWindowRenderer)
        {
            // Removing before adding keeps repeated Login calls from subscribing OnLogin more than
            // once.
            socialLogin.OnLogin -= OnLogin;
            socialLogin.OnLogin += OnLogin;
            socialLogin.Login(channelWindowRenderer, twitterService);
        }

        public void ResetAccount() {
            account = null;
        }

        private void OnLogin(object sender, object twitterAccount)
        {
            // Detaches right away so this handler answers only one login.
            socialLogin.OnLogin -= OnLogin;
            var currentAccount = twitterAccount as Account;

            if (currentAccount != null)
            {
                // Runs before CreateConnection so the static TwitterLoggedAccount already holds
                // this account's OAuth credentials.
                SetLogin(currentAccount);
                var twitterConnection = CreateConnection();
                onLogin(this, twitterConnection);
            }
            else onLogin(this, null);
        }

        private void SetLogin(object currentAccount)
        {
            account = (Account)currentAccount;
            // Static, so these credentials are shared by every TwitterManager in the process and
            // replaced by each successful login.
            TwitterManager.TwitterLoggedAccount = new TwitterAccount
            {
                ConsumerKey = account.Properties["oauth_consumer_key"],
                ConsumerSecret = account.Properties["oauth_consumer_secret"],
                OAuthToken = account.Properties["oauth_token"],
                OAuthTokenSecret = account.Properties["oauth_token_secret"],
                ScreenName = account.Properties["screen_name"],
                UserId = ulong.Parse(account.Properties["user_id"])
            };
        }
    }
}
