/*
 * Fetches a user's timeline and keeps the tweets dated strictly before the given moment, compared
 * in UTC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Models.Server.SocialMedia.Twitter;
using LinqToTwitter;

namespace Bellalix.ServerConnection.TwitterConnection
{
    public class TwitterUserTimelineGetter : ITwitterUserTimelineGetter
    {
        public async Task<IList<Tweet>> Get(TwitterContext context, string user, DateTime date, int maxTweets, CancellationToken cancellationToken)
        {
            // A leading @ is stripped, so "@name" and "name" give the same query.
            // tweet_mode=extended makes the reply carry full_text, which ToTweet prefers over
            // text.
            var path = $"statuses/user_timeline.json?screen_name={Uri.EscapeDataString(user.TrimStart('@'))}&count={maxTweets}&tweet_mode=extended";
            var statuses = await TwitterRequest.Send(context, HttpMethod.Get, path, cancellationToken);
            return statuses.Select(TwitterRequest.ToTweet).Where(tweet => tweet.Date < date.ToUniversalTime()).ToList();
        }
    }
}
