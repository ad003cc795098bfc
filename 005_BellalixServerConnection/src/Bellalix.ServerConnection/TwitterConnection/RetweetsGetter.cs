/*
 * Counts a tweet's retweets by fetching the retweets endpoint and storing the length of the
 * returned JSON array on the asset. Request failures propagate to the caller as exceptions.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Bellalix.Models.Channels;
using LinqToTwitter;

namespace Bellalix.ServerConnection.TwitterConnection
{
    public class RetweetsGetter : IRetweetsGetter
    {
        public async Task Get(TwitterContext twitterContext, TwitterAsset twitterAsset)
        {
            var retweets = await TwitterRequest.Send(twitterContext, HttpMethod.Get, $"statuses/retweets/{twitterAsset.Id}.json");
            twitterAsset.ReTweetCount = retweets.Count();
        }
    }
}
