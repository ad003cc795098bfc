/*
 * Base for Twitter access. Every public operation builds a fresh context, runs one request through
 * the private Run wrapper, and returns a fallback value instead of throwing on failure. Failures
 * are logged through ExceptionManager, and a TwitterQueryException is passed to the error manager.
 * That manager's 401 event triggers the handler wired in the constructor, which clears the shared
 * account and isLogged. The account is static, so every instance and TwitterContextRetriever share
 * it; until SetCurrentAccount fills it, requests carry no token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Models.Channels;
using Bellalix.Models.ServerConnection.Server;
using Bellalix.Models.Server.SocialMedia.Twitter;
using Bellalix.Models.Server.Users;
using Bellalix.ServerConnection.Managers;
using Bellalix.ServerConnection.Operations;
using Bellalix.Services.Analytics;
using Bellalix.Services.Exceptions;
using Bellalix.Utils.LogServices;
using LinqToTwitter;
using User = LinqToTwitter.User;

namespace Bellalix.ServerConnection.TwitterConnection
{
    public abstract class TwitterManager : SocialManagerBase<IList<Tweet>>, ITwitterManager
    {
        private readonly ITwitterContextRetriever twitterContextRetriever;
        private readonly ITwitterUserTimelineGetter twitterUserTimelineGetter;
        private readonly ITwitterErrorManager twitterErrorManager;
        private readonly IRetweetsGetter retweetsGetter;
        private readonly ITwitterSearch twitterSearch;

        protected TwitterManager(ITwitterContextRetriever twitterContextRetriever, ITwitterUserTimelineGetter twitterUserTimelineGetter,
                                 ITwitterErrorManager twitterErrorManager, IRetweetsGetter retweetsGetter, ILogService logService,
                                 ISocialLogin socialLogin, ITwitterSearch twitterSearch, IAnalyticsManager analyticsManager)
            : base(logService, socialLogin, analyticsManager)
        {
            this.twitterContextRetriever = twitterContextRetriever;
            this.twitterUserTimelineGetter = twitterUserTimelineGetter;
            this.twitterErrorManager = twitterErrorManager;
            this.retweetsGetter = retweetsGetter;
            this.twitterSearch = twitterSearch;
            // An unauthorized reply logs the user out by dropping the shared account, so every
            // later context is built without a token.
            twitterErrorManager.ResetAccount += (sender, e) =>
            {
                TwitterLoggedAccount = null;
                isLogged = false;
            };
        }

        /// <summary>
        /// Static, so one account serves every manager instance, and TwitterContextRetriever reads
        /// it directly.
        /// </summary>
        public static TwitterAccount TwitterLoggedAccount { get; set; }

        protected override Identity Identity { get; set; }

        /// <summary>
        /// A null identity leaves the previous account in place. A ProviderKey that is not an
        /// unsigned number gives UserId 0: "12345" becomes 12345, while "abc" becomes 0.
        /// </summary>
        public override void SetCurrentAccount(Identity identity)
        {
            base.SetCurrentAccount(identity);
            if (identity != null)
            {
                TwitterLoggedAccount = new TwitterAccount
                {
                    OAuthToken = identity.Token,
                    OAuthTokenSecret = identity.TokenSecret,
                    ScreenName = identity.Username,
                    UserId = ulong.TryParse(identity.ProviderKey, out var userId) ? userId : 0
                };
            }
        }

        public Task<IList<Tweet>> GetUserTweets(string user, DateTime sinceDate, int maxTweets, CancellationToken cancellationToken)
        {
            // Only this call forwards the cancellation token to Run, which uses it when reporting
            // a failure. On error an empty list comes back.
            return Run(context => twitterUserTimelineGetter.Get(context, user, sinceDate, maxTweets, cancellationToken), new List<Tweet>(), cancellationToken);
        }

        public void GetRetweets(TwitterAsset twitterAsset)
        {
            // Returns at once. The count appears on the asset's ReTweetCount once the request
            // completes, and a failure leaves it unchanged.
            Run(async context =>
            {
                await retweetsGetter.Get(context, twitterAsset);
                return true;
            }, false);
        }

        public Task<bool> Tweet(string text)
        {
            return Update($"statuses/update.json?status={Uri.EscapeDataString(text)}");
        }

        public Task<string> ReTweet(string id)
        {
            // Returns the id_str of the new retweet, or null when the request fails.
            return Run(async context => (string)(await TwitterRequest.Send(context, HttpMethod.Post, $"statuses/retweet/{id}.json"))["id_str"], null);
        }

        public Task<bool> RemoveTweet(string id)
        {
            return Update($"statuses/destroy/{id}.json");
        }

        public Task<bool> Favourite(string id, bool favourite)
        {
            // Chooses create or destroy from the flag; for example, favourite true posts to
            // favorites/create.json?id= followed by the id.
            return Update($"favorites/{(favourite ? "create" : "destroy")}.json?id={id}");
        }

        public Task<bool> Reply(string id, string text)
        {
            return Update($"statuses/update.json?status={Uri.EscapeDataString(text)}&in_reply_to_status_id={id}");
        }

        public Task<IEnumerable<User>> Search(string text)
        {
            return Run(context => twitterSearch.Search(context, text), Enumerable.Empty<User>());
        }

        /// <summary>
        /// Packs the shared account's token and secret into a Twitter SocialConnection. Both are
        /// null when nobody is logged in.
        /// </summary>
        protected SocialConnection CreateConnection()
        {
            return new SocialConnection
            {
                Provider = "Twitter",
                Token = TwitterLoggedAccount?.OAuthToken,
                TokenSecret = TwitterLoggedAccount?.OAuthTokenSecret
            };
        }

        /// <summary>
        /// Shared path for write calls: it posts to the path and reports true on success, or false
        /// after Run has handled the failure.
        /// </summary>
        private Task<bool> Update(string path)
        {
            return Run(async context =>
            {
                await TwitterRequest.Send(context, HttpMethod.Post, path);
                return true;
            }, false);
        }

        /// <summary>
        /// Catches every exception, cancellation included, so callers never see one and get the
        /// fallback value instead. The context is built inside the try, so a failure there is
        /// handled the same way.
        /// </summary>
        private async Task<T> Run<T>(Func<TwitterContext, Task<T>> call, T failed, CancellationToken cancellationToken = default)
        {
            try
            {
                return await call(twitterContextRetriever.GetContext());
            }
            catch (Exception ex)
            {
                ExceptionManager.Manage(ex, cancellationToken, "twitter", "GET");
                if (ex is TwitterQueryException queryException)
                {
                    twitterErrorManager.CheckError(queryException);
                }
            }

            return failed;
        }
    }
}
