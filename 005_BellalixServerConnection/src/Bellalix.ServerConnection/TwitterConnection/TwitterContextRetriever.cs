/*
 * Builds a fresh TwitterContext on every call. Its base URL is the configured Twitter API root
 * plus "1.1/", and its token comes from the statically held logged-in account, which may be null.
 */
using LinqToTwitter;

namespace Bellalix.ServerConnection.TwitterConnection
{
    public class TwitterContextRetriever : ITwitterContextRetriever
    {
        public TwitterContext GetContext()
        {
            return new TwitterContext
            {
                BaseUrl = ServerApiEnd.Social("twitter", "https://api.twitter.com/") + "1.1/",
                OAuthToken = TwitterManager.TwitterLoggedAccount?.OAuthToken
            };
        }
    }
}
