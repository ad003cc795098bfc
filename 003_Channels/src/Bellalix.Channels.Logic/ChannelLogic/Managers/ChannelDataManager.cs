/*
 * Gathers a channel's own content and its posts from YouTube, Facebook, Twitter, Instagram and RSS
 * feeds into one RawSocialData object, then raises a single OnDataRetrieved event once every
 * source has reported. GetData resets the shared state and starts each source. Facebook, Instagram
 * and YouTube report back through manager events subscribed in the constructor, while Twitter, RSS
 * and the channel content call their handlers directly. Each handler stores its result, bumps a
 * per-source counter and sets a ready flag once the counter reaches the number of accounts
 * started. LoadChannel runs after each flag change and fires the event only when all flags are set
 * and the token is not cancelled, then resets for the next call.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.SocialMedia.Facebook;
using Bellalix.Models.Server.SocialMedia.Instagram;
using Bellalix.Models.Server.SocialMedia.Twitter;
using Bellalix.ServerConnection.FacebookConnection;
using Bellalix.ServerConnection.Managers;
using Bellalix.ServerConnection.InstagramConnection;
using Bellalix.ServerConnection.TwitterConnection;
using Bellalix.ServerConnection.Rss;
using System.Collections.Generic;
using Bellalix.Models.Server.SocialMedia.Youtube;
using Bellalix.ServerConnection.YoutubeConnection;
using System.Threading;

namespace Bellalix.Channels.Logic.ChannelLogic.Managers
{
    public class ChannelDataManager : IChannelDataManager
    {
        private readonly IConnectionChannelContentManager channelContentManager;
        private readonly IFacebookManager facebookManager;
        private readonly ITwitterManager twitterManager;
        private readonly IInstagramManager instagramManager;
        private readonly IYoutubeManager youtubeManager;
        private readonly IPremiumManager premiumManager;
        private readonly IRssReader rssReaderService;

        /// <summary>
        /// Backing delegate for the explicitly implemented interface event; only LoadChannel
        /// invokes it.
        /// </summary>
        private event EventHandler<RawSocialData> onDataRetrieved;
        /// <summary>
        /// Result being built for the current GetData call; ResetDataManager swaps in a fresh
        /// instance, so a handler running after a reset adds to the new object.
        /// </summary>
        private RawSocialData rawSocialData;
        /// <summary>
        /// Expected account counts per source. They stay 0 when a source is skipped, so a single
        /// direct handler call with null makes its counter 1, which is at least 0, and marks the
        /// source ready.
        /// </summary>
        private int youtubeAccounts = 0;
        private int facebookAccounts = 0;
        private int instagramAccounts = 0;
        private int youtubeVideosCounter = 0;
        private int facebookPagesCounter = 0;
        private int instagramPagesCounter = 0;
        /// <summary>
        /// One ready flag per source; LoadChannel needs all seven set to true.
        /// </summary>
        private bool isMivalorReady = false;
        private bool isStoriesReady = false;
        private bool isYoutubeReady = false;
        private bool isFacebookReady = false;
        private bool isTwitterReady = false;
        private bool isInstagramReady = false;
        private bool isRssReady = false;
        /// <summary>
        /// The RSS count and counter pair works the same way as the other sources' pairs.
        /// </summary>
        private int rssAccounts = 0;
        private int rssPagesCounter = 0;

        public ChannelDataManager(IConnectionChannelContentManager channelContentManager, IFacebookManager facebookManager, ITwitterManager twitterManager,
            IInstagramManager instagramManager, IYoutubeManager youtubeManager, IRssReader rssReaderService, IPremiumManager premiumManager)
        {
            this.channelContentManager = channelContentManager;
            this.facebookManager = facebookManager;
            this.twitterManager = twitterManager;
            this.instagramManager = instagramManager;
            this.youtubeManager = youtubeManager;
            this.rssReaderService = rssReaderService;
            this.premiumManager = premiumManager;

            // Subscribe to the events of the Facebook and Instagram Data.
            this.facebookManager.OnDataRetrieved += this.OnFacebookDataRetreived;
            // The constructor subscribes once, so manager events from any later GetData call land
            // in these same handlers and fill whichever rawSocialData is current.
            this.instagramManager.OnDataRetrieved += this.OnInstagramDataRetreived;
            this.youtubeManager.OnVideosRetrieved += this.OnYoutubeVideosRetreived;
        }

        /// <summary>
        /// Subscriptions through IChannelDataManager are forwarded to the private delegate, so
        /// callers reach this event only through the interface.
        /// </summary>
        event EventHandler<RawSocialData> IChannelDataManager.OnDataRetrieved
        {
            add { this.onDataRetrieved += value; }
            remove { this.onDataRetrieved -= value; }
        }

        public async Task GetData(Channel channel, bool interactWithFacebook, bool interactWithTwitter, bool interactWithInstagram, bool interactWithYoutube, DateTime date, DateTime? dateMivalor, int maxPostToRetreive, CancellationToken cancellationToken)
        {
            // The reset comes first so that flags and counters left over from an earlier run
            // cannot count toward this one.
            this.ResetDataManager();
            this.rawSocialData.OldAssets = channel.Assets.ToList();
            this.rawSocialData.Id = channel.Id;
            // When the channel has no package IDs, PremiumManager reports access as true.
            this.rawSocialData.IsSubscribed = this.premiumManager.CheckIfIHaveAccess(channel);
            this.rawSocialData.CancellationToken = cancellationToken;

            // Channel content is fetched on the thread pool while the social sources start; it is
            // awaited further down.
            var getChannelContentTaks = Task.Run(() =>
            {
                return channelContentManager.GetChannelContent(channel.Id, dateMivalor, maxPostToRetreive, cancellationToken);
            }, cancellationToken);

            // Stories have no fetch of their own here, so their flag is set immediately.
            this.isStoriesReady = true;

            // With no social networks, every social flag is set directly and only the channel
            // content decides when the event fires; the counters are not touched.
            if (channel.SocialNetworks == null || !channel.SocialNetworks.Any())
            {
                this.isFacebookReady = true;
                this.isTwitterReady = true;
                this.isInstagramReady = true;
                this.isYoutubeReady = true;
                this.isRssReady = true;

                await getChannelContentTaks;
                // Only a completed content task reaches OnMivalorDataRetreived, which sets the
                // last flag and calls LoadChannel.
                if (getChannelContentTaks.Status == TaskStatus.RanToCompletion)
                {
                    this.OnMivalorDataRetreived(getChannelContentTaks);
                }

                return;
            }

            // YouTube, Facebook, Instagram and RSS are started without being awaited and report
            // later through their handlers; only the content and Twitter tasks are awaited here.
            this.GetYoutubeData(channel, interactWithYoutube, date, maxPostToRetreive, cancellationToken);
            this.GetFacebookData(channel, interactWithFacebook, date, maxPostToRetreive, cancellationToken);
            var getTwitterDataTask = this.GetTwitterData(channel, interactWithTwitter, date, maxPostToRetreive, cancellationToken);
            this.GetInstagramData(channel, interactWithInstagram, date, maxPostToRetreive, cancellationToken);
            this.GetRssData(channel, date);

            // The Mivalor flag is set only after both awaited tasks finish, so the event cannot
            // fire before then even if every other source is already ready.
            await Task.WhenAll(getChannelContentTaks, getTwitterDataTask);
            if (getTwitterDataTask.Status == TaskStatus.RanToCompletion && getTwitterDataTask.Status == TaskStatus.RanToCompletion)
            {
                this.OnMivalorDataRetreived(getChannelContentTaks);
            }
        }

        private void GetYoutubeData(Channel channel, bool interactWithYoutube, DateTime date, int maxPostToRetreive, CancellationToken cancellationToken)
        {
            // Where is lazy, so Any, Count and the foreach each enumerate SocialNetworks again.
            var youtubeProfiles = channel.SocialNetworks.Where(sn => sn.Type == SocialNetworkTypes.Youtube);
            if (interactWithYoutube && youtubeProfiles.Any())
            {
                // The expected count is set before any request. With two profiles, the first
                // callback makes the counter 1 (below 2), and the second makes it 2, which marks
                // YouTube ready.
                this.youtubeAccounts = youtubeProfiles.Count();
                foreach (var youtubeProfile in youtubeProfiles)
                {
                    this.youtubeManager.GetVideos(youtubeProfile.Id, date, maxPostToRetreive, cancellationToken);
                }
            }
            else
            {
                // A skipped source still reports once with null so its flag gets set.
                this.OnYoutubeVideosRetreived(this, null);
            }
        }

        private void GetFacebookData(Channel channel, bool interactWithFacebook, DateTime date, int maxQuantityPosts, CancellationToken cancellationToken)
        {
            var facebook = channel.SocialNetworks.Where(sn => sn.Type == SocialNetworkTypes.Facebook);
            if (interactWithFacebook && facebook.Any())
            {
                this.facebookAccounts = facebook.Count();
                // Facebook requests run on the pool and are not awaited; completion is known only
                // from the manager's OnDataRetrieved events.
                Task.Run(() =>
                {
                    foreach (var facebookProfile in facebook)
                    {
                        this.facebookManager.GetPageInformation(facebookProfile.Id, date, maxQuantityPosts, cancellationToken, channel.IsProfileChannel);
                    }
                }, cancellationToken);
            }
            else
            {
                this.OnFacebookDataRetreived(this, null);
            }
        }

        private async Task GetTwitterData(Channel channel, bool interactWithTwitter, DateTime startDate, int maxTweets, CancellationToken cancellationToken)
        {
            // The whole Twitter fetch runs on the pool, and GetData awaits the returned task.
            await Task.Run(async () =>
            {
                IList<Tweet> tweets = new List<Tweet>();
                var twitterAccounts = channel.SocialNetworks.Where(sn => sn.Type == SocialNetworkTypes.Twitter);
                if (interactWithTwitter && twitterAccounts.Any())
                {

                    IList<Task> twitterAccountsTask = new List<Task>();

                    foreach (var twitterAccount in twitterAccounts)
                    {
                        // Accounts without a name add no task and contribute no tweets.
                        if (!string.IsNullOrWhiteSpace(twitterAccount.Name))
                        {
                            var currentTask = this.twitterManager.GetUserTweets(twitterAccount.Name, startDate, maxTweets, cancellationToken);
                            twitterAccountsTask.Add(currentTask);
                        }
                    }

                    // If any fetch fails, WhenAll throws and OnTwitterDataRetreived is never
                    // called. The cast below expects each task to be a Task<IList<Tweet>>, and
                    // tweets are flattened in account order.
                    await Task.WhenAll(twitterAccountsTask);
                    foreach (Task<IList<Tweet>> itemAsTask in twitterAccountsTask)
                    {
                        foreach (Tweet itemAsTweet in itemAsTask.Result)
                        {
                            tweets.Add(itemAsTweet);
                        }
                    }

                    // After cancellation the handler is not called, so the Twitter flag stays
                    // false and LoadChannel cannot fire.
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        this.OnTwitterDataRetreived(tweets);
                    }
                }
                else
                {
                    // When Twitter is off or has no accounts, an empty list is reported so the
                    // flag is still set.
                    this.OnTwitterDataRetreived(new List<Tweet>());
                }
            }, cancellationToken);
        }

        private void GetInstagramData(Channel channel, bool interactWithInstagram, DateTime endDate, int maxPostPerSocialMedia, CancellationToken cancellationToken)
        {
            var instagram = channel.SocialNetworks.Where(sn => sn.Type == SocialNetworkTypes.Instagram);
            // The counter in OnInstagramDataRetreived is compared with the profile count set here,
            // once per event raised by the Instagram manager.
            if (interactWithInstagram && instagram.Any())
            {
                this.instagramAccounts = instagram.Count();
                Task.Run(() =>
                {
                    foreach (var instagramProfile in instagram)
                    {
                        this.instagramManager.GetUserFollowers(instagramProfile.Id, cancellationToken);
                        this.instagramManager.GetUserMedia(instagramProfile.Id, endDate, maxPostPerSocialMedia, cancellationToken);
                    }
                }, cancellationToken);
            }
            else
            {
                this.OnInstagramDataRetreived(this, null);
            }
        }

        /// <summary>
        /// Unlike the other sources, RSS has no interact flag and always reads every RSS network on
        /// the channel.
        /// </summary>
        private async void GetRssData(Channel channel, DateTime endDate)
        {
            var rss = channel.SocialNetworks.Where(sn => sn.Type == SocialNetworkTypes.Rss);
            if (rss.Any())
            {
                this.rssAccounts = rss.Count();
                var getTasks = new List<Task<Models.Services.RSSChannel>>();
                foreach (var rssProfile in rss)
                {
                    getTasks.Add(this.rssReaderService.Get(rssProfile.Id, endDate));
                }

                // Individual feed failures are swallowed here. Every task is then reported, with
                // null for a failed one, so the counter still reaches rssAccounts; for example,
                // with three feeds and one failing, there are three calls, two channels are added
                // and the counter reaches 3.
                try
                {
                    await Task.WhenAll(getTasks);
                }
                catch (Exception)
                {
                }

                foreach (var item in getTasks)
                {
                    this.OnRssRetreived(item.Status == TaskStatus.RanToCompletion ? item : null);
                }
            }
            else
            {
                // With no feeds, one null call marks RSS ready because 1 is at least 0.
                this.OnRssRetreived(null);
            }
        }

        /// <summary>
        /// A null result leaves MivalorContent as RawSocialData initialises it.
        /// </summary>
        private void OnMivalorDataRetreived(Task<IEnumerable<ChannelContent>> channelData)
        {
            if ((channelData != null) && (channelData.Result != null))
            {
                this.rawSocialData.MivalorContent = channelData.Result;
            }

            this.isMivalorReady = true;
            this.LoadChannel();
        }

        // Called from the Youtube when data is ready.
        private void OnYoutubeVideosRetreived(object sender, Youtube youtube)
        {
            // The counter advances even for null, so a skipped or empty account still counts
            // toward readiness.
            this.youtubeVideosCounter++;
            if (youtube != null)
            {
                this.rawSocialData.YoutubeVideos.Add(youtube);
            }

            // Because the check uses >=, any event arriving after the expected count is reached
            // also sets the flag and calls LoadChannel.
            if (this.youtubeVideosCounter >= this.youtubeAccounts)
            {
                this.isYoutubeReady = true;
                this.LoadChannel();
            }
        }

        // Called from the Facebook Manager when relevant data is ready.
        private void OnFacebookDataRetreived(object sender, FacebookPage facebookPage)
        {
            this.facebookPagesCounter++;
            if (facebookPage != null)
            {
                this.rawSocialData.FacebookPages.Add(facebookPage);
            }

            if (this.facebookPagesCounter >= this.facebookAccounts)
            {
                this.isFacebookReady = true;
                this.LoadChannel();
            }
        }

        // Called from the twitter when data is ready.
        private void OnTwitterDataRetreived(IEnumerable<Tweet> tweetsRetreived)
        {
            // Tweets are replaced rather than appended, since this handler is called at most once
            // per GetData.
            this.rawSocialData.Tweets = tweetsRetreived;
            this.isTwitterReady = true;
            this.LoadChannel();
        }

        // Called from Instagram Manager when relevant data is ready.
        private void OnInstagramDataRetreived(object sender, InstagramProfile instagramProfile)
        {
            this.instagramPagesCounter++;
            if (instagramProfile != null)
            {
                this.rawSocialData.InstagramProfiles.Add(instagramProfile);
            }

            if (this.instagramPagesCounter >= this.instagramAccounts)
            {
                this.isInstagramReady = true;
                this.LoadChannel();
            }
        }

        // Called from the Rss task when it is ready.
        private void OnRssRetreived(Task<Models.Services.RSSChannel> rssChannel)
        {
            this.rssPagesCounter++;
            if ((rssChannel != null) && (rssChannel.Result != null))
            {
                this.rawSocialData.rssChannel.Add(rssChannel.Result);
            }

            if (this.rssPagesCounter >= this.rssAccounts)
            {
                this.isRssReady = true;
                this.LoadChannel();
            }
        }

        private void LoadChannel()
        {
            // A cancelled token blocks the event, and the state then stays as it is until the next
            // GetData resets it.
            if (!this.rawSocialData.CancellationToken.IsCancellationRequested && this.isMivalorReady && this.isYoutubeReady && this.isFacebookReady
                && this.isTwitterReady && this.isInstagramReady && this.isStoriesReady && this.isRssReady)
            {
                if (this.onDataRetrieved != null)
                {
                    this.onDataRetrieved(this, this.rawSocialData);
                }

                // The reset comes after raising the event, so subscribers keep the finished
                // rawSocialData while this manager starts a new one.
                this.ResetDataManager();
            }
        }

        /// <summary>
        /// Clears every flag and counter and creates a new result object; it is called at the start
        /// of GetData and after each raised event.
        /// </summary>
        private void ResetDataManager()
        {
            this.rawSocialData = new RawSocialData();

            this.isMivalorReady = false;
            this.isYoutubeReady = false;
            this.isFacebookReady = false;
            this.isInstagramReady = false;
            this.isTwitterReady = false;
            this.isStoriesReady = false;
            this.isRssReady = false;
            this.facebookAccounts = 0;
            this.youtubeAccounts = 0;
            this.instagramAccounts = 0;
            this.rssAccounts = 0;
            this.rssPagesCounter = 0;
            this.youtubeVideosCounter = 0;
            this.facebookPagesCounter = 0;
            this.instagramPagesCounter = 0;
        }
    }
}
