/*
 * Twitter contract over ISocialManager<IList<Tweet>>, so OnDataRetrieved carries a list of tweets.
 * It covers timeline reads, retweets, posting, removing, favouriting, replying and user search,
 * returning LinqToTwitter users from search and bool or string results from the write calls.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.SocialMedia.Twitter;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Bellalix.ServerConnection.TwitterConnection
{
    /// <summary>
    /// To get twitter user information
    /// </summary>
    public interface ITwitterManager : Managers.ISocialManager<System.Collections.Generic.IList<Tweet>>
    {
        /// <summary>
        /// sinceDate and maxTweets are passed with a cancellation token; the result is the model
        /// Tweet list, not LinqToTwitter types.
        /// </summary>
        Task<System.Collections.Generic.IList<Tweet>> GetUserTweets(string user, DateTime sinceDate, int maxTweets, CancellationToken cancellationToken);
        /// <summary>
        /// Void and not awaitable, unlike the other calls in this interface.
        /// </summary>
        void GetRetweets(TwitterAsset twitterAsset);
        Task<bool> Tweet(string text);
        /// <summary>
        /// Returns a string rather than the bool used by Tweet, RemoveTweet and Reply.
        /// </summary>
        Task<string> ReTweet(string id);
        Task<bool> RemoveTweet(string id);
        Task<bool> Favourite(string id, bool favourite);
        Task<bool> Reply(string id, string text);
        Task<System.Collections.Generic.IEnumerable<LinqToTwitter.User>> Search(string text);
    }
}
