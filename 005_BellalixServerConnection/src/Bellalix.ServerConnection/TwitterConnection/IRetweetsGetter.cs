/*
 * Retweet lookup that takes a LinqToTwitter TwitterContext from the caller and a TwitterAsset,
 * returning a Task with no result.
 */
using LinqToTwitter;
using System.Threading.Tasks;
using Bellalix.Models.Channels;

namespace Bellalix.ServerConnection.TwitterConnection
{
    public interface IRetweetsGetter
    {
        Task Get(TwitterContext twitterContext, TwitterAsset twitterAsset);
    }
}
