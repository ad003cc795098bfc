/*
 * Returns the same IList<Tweet> shape as ITwitterManager.GetUserTweets and takes the same date,
 * count and cancellation arguments, plus the TwitterContext to query with.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Models.Server.SocialMedia.Twitter;
using LinqToTwitter;

namespace Bellalix.ServerConnection.TwitterConnection
{
    public interface ITwitterUserTimelineGetter
    {
           Task<System.Collections.Generic.IList<Tweet>> Get(TwitterContext context, string user, DateTime date, int maxTweets, CancellationToken cancellationToken);
    }
}
