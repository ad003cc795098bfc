// Stands in for the Android half of Xamarin.Social 1.x: Service.GetAuthenticateUI, the provider's sign-in page.
// No page is shown: the handler gets, through the UI queue, the account of StandIns.SignIn.User holding the tokens
// the provider would give, "stand-in-<provider>-<user>" (provider from the service class: TwitterService -> twitter).
using System;
using System.Linq;
using Android.Content;
using Xamarin.Auth;
using Xamarin.Social.Services;

namespace Xamarin.Social
{
    public static class AndroidServiceExtensions
    {
        public static Intent GetAuthenticateUI(this Service service, Context context, Action<Account> completedHandler)
        {
            var token = StandIns.SignIn.Token(service.GetType().Name.Replace("Service", string.Empty).ToLowerInvariant());
            var twitter = service as TwitterService;
            var account = new Account();
            account.Properties["access_token"] = token;
            account.Properties["oauth_token"] = token;
            account.Properties["oauth_token_secret"] = token;
            account.Properties["oauth_consumer_key"] = twitter?.ConsumerKey;
            account.Properties["oauth_consumer_secret"] = twitter?.ConsumerSecret;
            account.Properties["screen_name"] = StandIns.SignIn.User;
            account.Properties["user_id"] = StandIns.SignIn.User.Aggregate(7ul, (id, c) => id * 31 + c).ToString();
            global::Android.Host.UiThread.Post(() => completedHandler(account));
            return new Intent("xamarin.auth.AUTHENTICATE");
        }
    }
}
