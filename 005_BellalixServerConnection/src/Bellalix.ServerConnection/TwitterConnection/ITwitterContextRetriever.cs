/*
 * Supplies the LinqToTwitter TwitterContext that the retweet, search and timeline getters take as
 * a parameter.
 */
using LinqToTwitter;

namespace Bellalix.ServerConnection.TwitterConnection
{
    public interface ITwitterContextRetriever
    {
        TwitterContext GetContext();
    }
}
