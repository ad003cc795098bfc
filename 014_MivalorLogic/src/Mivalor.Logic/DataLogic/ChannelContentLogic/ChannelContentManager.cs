/*
 * Loads a channel and its posts, turns server assets into posts, and relays the results to
 * subscribers through events. GetChannelContent takes a channel from dataStorage when it holds one
 * for the id, or fetches and builds it otherwise. LoadCurrentChannel then makes it current,
 * resolves a fresh IChannelManager and wires its four events to the private handlers. Those
 * handlers update the current channel's asset list, build posts through the factories, push the
 * channel to the cache and raise the matching public event. Load must run before any other member,
 * because almost every method reads dataStorage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.Tools;
using Mivalor.Logic.DataLogic.SearchLogic;
using Mivalor.Logic.Factories;
using Mivalor.Logic.SessionLogic;
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using Bellalix.Utils.Factories;
using Bellalix.Utils.AppMessage;
using Bellalix.Models.Views;
using Bellalix.Models.Server.Channels;
using Bellalix.Channels.Logic.Cache;
using Bellalix.Models.Channels;
using Bellalix.Services.Analytics;
using Bellalix.Channels.Logic.ChannelLogic.Factories;

namespace Mivalor.Logic.DataLogic.ChannelContentLogic
{
    public class ChannelContentManager : IChannelContentManager
    {
        private readonly IConnectionChannelsManager channelsManager;
        private readonly IConnectionChannelContentManager channelContentManager;
        /// <summary>
        /// Not readonly: replaced on every channel load and null until the first
        /// LoadCurrentChannel, so paging calls only work after a channel has been loaded.
        /// </summary>
        private IChannelManager channelManager;
        private readonly INetworkChecker networkChecker;
        private readonly ISearchManager searchManager;
        private readonly IPostsFactory postFactory;
        private readonly IChannelFactory channelFactory;
        private readonly IMultinetworkCreator multinetworkCreator;
        private readonly ITopPostCreator topPostCreator;
        private readonly IAnalyticsManager analyticsManager;
        private readonly IMivalorAssetCreator mivalorAssetCreator;
        private readonly IUserDialogs userDialogs;
        private readonly ILocalize localizeService;
        private readonly IFakePostFactory fakePostFactory;
        private readonly ICacheLogicManager cacheLogicManager;
        /// <summary>
        /// Backing fields for the interface events declared at the end of the class; the handlers
        /// read them directly to check for subscribers.
        /// </summary>
        private EventHandler ondataError;
        private EventHandler<IEnumerable<PostBase>> onChannelContentRetrieved;
        private EventHandler<IEnumerable<PostBase>> onOldChannelContentRetrieved;
        private EventHandler<IEnumerable<PostBase>> onNewChannelContentRetrieved;
        private EventHandler<Channel> onChannelDataUpdated;
        private readonly ISessionManager sessionManager;
        private DataStorage dataStorage;
        private readonly IDiscoverySocialDataCache discoverySocialCache;
        private readonly IDiscoveryMusicCache discoveryMusicCache;
        private readonly IPodcastDataCache discoveryPodcastCache;
        private readonly IRadiosDataCache discoveryRadiosCache;
        DateTime olde;

        public ChannelContentManager(IConnectionChannelsManager channelsManager, INetworkChecker networkChecker, ISearchManager searchManager, IPostsFactory postFactory, IChannelFactory channelFactory, IMultinetworkCreator multinetworkCreator, ITopPostCreator topPostCreator, IMivalorAssetCreator mivalorAssetCreator,
                                     IUserDialogs userDialogs, ILocalize localizeService, IAnalyticsManager analyticsManager, IConnectionChannelContentManager channelContentManager, IFakePostFactory fakePostFactory, ICacheLogicManager cacheLogicManager, ISessionManager sessionManager,
                                     IDiscoverySocialDataCache discoverySocialCache, IDiscoveryMusicCache discoveryMusicCache, IPodcastDataCache discoveryPodcastCache, IRadiosDataCache discoveryRadiosCache)
        {
            this.channelsManager = channelsManager;
            this.networkChecker = networkChecker;
            this.searchManager = searchManager;
            this.postFactory = postFactory;
            this.channelFactory = channelFactory;
            this.multinetworkCreator = multinetworkCreator;
            this.topPostCreator = topPostCreator;
            this.mivalorAssetCreator = mivalorAssetCreator;
            this.userDialogs = userDialogs;
            this.localizeService = localizeService;
            this.analyticsManager = analyticsManager;
            this.channelContentManager = channelContentManager;
            this.fakePostFactory = fakePostFactory;
            this.cacheLogicManager = cacheLogicManager;
            this.sessionManager = sessionManager;
            this.discoveryMusicCache = discoveryMusicCache;
            this.discoverySocialCache = discoverySocialCache;
            this.discoveryRadiosCache = discoveryRadiosCache;
            this.discoveryPodcastCache = discoveryPodcastCache;
        }

        /// <summary>
        /// Supplies the shared storage that holds the channel dictionary, the current channel and
        /// the profile; call this before any other member.
        /// </summary>
        public void Load(DataStorage dataStorage)
        {
            this.dataStorage = dataStorage;
        }
        /// <summary>
        /// Cancels pending queries first. A channel found by id in storage is loaded at once;
        /// otherwise LoadChannel is started but not awaited, so this returns before the fetch ends
        /// and the outcome arrives only through the events or OnDataError.
        /// </summary>
        public void GetChannelContent(string channelId)
        {
            TokenForQueriesChecker.CancelQueries();
            if (dataStorage.Channels.ContainsKey(channelId))
            {
                LoadCurrentChannel(dataStorage.Channels[channelId]);
                return;
            }

            LoadChannel(channelId);
        }

        /// <summary>
        /// Marks the content as viewed before fetching it. The created asset becomes a post,
        /// coloured with the profile colour and tagged with the author's name when there is a user,
        /// and is logged to analytics. Returns null when the created asset is not a MivalorAsset.
        /// </summary>
        public async Task<PostBase> GetContent(string id)
        {
            channelContentManager.Viewed(id);
            var channelContent = await channelContentManager.GetContent(id);
            var asset = mivalorAssetCreator.Create(channelContent, false);
            if (asset is Bellalix.Models.Channels.MivalorAsset)
            {
                var result = postFactory.Create(asset, dataStorage.Profile.Color, channelContent.User?.Name);
                analyticsManager.LogPost(result);
                return result;

            }

            return null;
        }

        /// <summary>
        /// Returns silently with no network. Otherwise it cancels other queries and asks the
        /// current channel manager for earlier assets on a worker thread; results come back through
        /// OnOldChannelContentRetrieved.
        /// </summary>
        public void GetOldChannelContent()
        {
            if (!networkChecker.IsNetworkAvailable())
            {
                return;
            }
            TokenForQueriesChecker.CancelQueries();
            Task.Run(() =>
            {
                channelManager.GetPreviousAssets(dataStorage.CurrentChannel(), TokenForQueriesChecker.CancellationToken);
            });

        }

        /// <summary>
        /// Same pattern as GetOldChannelContent, but fetches newer posts, which arrive through
        /// OnNewChannelContentRetrieved.
        /// </summary>
        public void GetNewChannelContent()
        {
            if (!networkChecker.IsNetworkAvailable())
            {
                return;
            }
            TokenForQueriesChecker.CancelQueries();
            Task.Run(() =>
            {
                channelManager.GetNewPost(dataStorage.CurrentChannel(), TokenForQueriesChecker.CancellationToken);
            });
        }

        /// <summary>
        /// Only podcast posts are reported as viewed; posts of other network types are ignored.
        /// </summary>
        public void Viewed(PostBase post)
        {
            if (post.SocialNetworkType == SocialNetworkType.Podcast)
            {
                channelContentManager.Viewed(post.Id);
            }
        }

        public void Viewed(string id)
        {
            channelContentManager.Viewed(id);
        }

        /// <summary>
        /// The cached copy is removed only when the server reports a successful delete, so cache
        /// and server stay in step on failure.
        /// </summary>
        public async Task<bool> Delete(string channelId, string contentId)
        {
            var result=await channelContentManager.Delele(contentId);
            if (result)
            {
                cacheLogicManager.RemoveChannelContent(channelId, contentId);
            }

            return result;
        }

        /// <summary>
        /// Uploads the channel to the cache only while it holds fewer than 30 assets, e.g. 12
        /// assets are uploaded and 40 are not; subscribers are notified in both cases.
        /// </summary>
        private void OnChannelNumberFollowersUpdated(object sender, Bellalix.Models.Channels.Channel channel)
        {
            if (channel.Assets.Count() < 30)
            {
                cacheLogicManager.Upload(channel);
            }

            onChannelDataUpdated?.Invoke(this, channel);
        }

        /// <summary>
        /// Full reload: skipped when nobody listens for content or no channel is current. The asset
        /// list is replaced, not merged. The multinetwork and top-post creators run on the channel
        /// before posts are built, and the cache upload happens after subscribers have the posts.
        /// </summary>
        private void OnChannelContentRetrieved(object sender, IEnumerable<AssetBase> assets)
        {
            if (onChannelContentRetrieved != null && dataStorage.CurrentChannel() != null)
            {
                dataStorage.CurrentChannel().Assets.Clear();
                dataStorage.CurrentChannel().Assets.AddRange(assets);

                onChannelDataUpdated?.Invoke(this, dataStorage.CurrentChannel());
                multinetworkCreator.Create(dataStorage.CurrentChannel());
                topPostCreator.Create(dataStorage.CurrentChannel());
                IEnumerable<PostBase> postResult = postFactory.Create(dataStorage.CurrentChannel());
                onChannelContentRetrieved?.Invoke(this, postResult);
                cacheLogicManager.Upload(dataStorage.CurrentChannel());
            }
        }

        /// <summary>
        /// Older page: the multinetwork filter runs on the incoming assets before they are appended
        /// to the end of the list, and posts are built from the filtered set only. The cache is not
        /// updated here.
        /// </summary>
        private void OnOldChannelContentRetrieved(object sender, IEnumerable<AssetBase> assets)
        {
            if (onOldChannelContentRetrieved != null)
            {
                var multinetworkPostsFiltered = multinetworkCreator.Create(assets, dataStorage.CurrentChannel());
                dataStorage.CurrentChannel().Assets.AddRange(assets);
                IEnumerable<PostBase> postResult = postFactory.Create(multinetworkPostsFiltered, dataStorage.CurrentChannel());
                onOldChannelContentRetrieved.Invoke(this, postResult);
            }
        }

        /// <summary>
        /// Newer page: assets go to the front, so a channel holding [a, b] that receives [x, y]
        /// becomes [x, y, a, b]. The cache is then refreshed before subscribers get posts built
        /// from the filtered set.
        /// </summary>
        private void OnNewChannelContentRetrieved(object sender, IEnumerable<AssetBase> assets)
        {
            if (onNewChannelContentRetrieved != null)
            {
                var multinetworkPostsFiltered = multinetworkCreator.Create(assets, dataStorage.CurrentChannel());
                dataStorage.CurrentChannel().Assets.InsertRange(0, assets);
                cacheLogicManager.Upload(dataStorage.CurrentChannel());
                IEnumerable<PostBase> postResult = postFactory.Create(multinetworkPostsFiltered, dataStorage.CurrentChannel());
                onNewChannelContentRetrieved.Invoke(this, postResult);
            }
        }



        /// <summary>
        /// A null result raises OnDataError and leaves the current channel unchanged.
        /// </summary>
        private async Task LoadChannel(string id)
        {
            ChannelData channelData =
                await channelsManager.GetChannel(id, TokenForQueriesChecker.CancellationToken);
            if (channelData == null)
            {
                ondataError?.Invoke(this, EventArgs.Empty);
                return;
            }

            Channel channel = channelFactory.Create(channelData);
            LoadCurrentChannel(channel);
        }

        /// <summary>
        /// Every call resolves a new channel manager from the container. The previous manager's
        /// handlers are detached first, so a manager still running for an old channel cannot write
        /// its assets into the newly current one.
        /// </summary>
        private void LoadCurrentChannel(Channel channel)
        {
            analyticsManager.LogChannel(channel);
            dataStorage.SetCurrentChannel(channel);

            TokenForQueriesChecker.CancelQueries();

            if (channelManager != null)
            {
                channelManager.OnDataRetreived -= OnChannelContentRetrieved;
                channelManager.OnOldDataRetreived -= OnOldChannelContentRetrieved;
                channelManager.OnNewDataRetreived -= OnNewChannelContentRetrieved;
                channelManager.OnNumberFollowersUpdated -= OnChannelNumberFollowersUpdated;
            }

            channelManager = XLabs.Ioc.Resolver.Resolve<IChannelManager>();

            channelManager.OnDataRetreived += OnChannelContentRetrieved;
            channelManager.OnOldDataRetreived += OnOldChannelContentRetrieved;
            channelManager.OnNewDataRetreived += OnNewChannelContentRetrieved;
            channelManager.OnNumberFollowersUpdated += OnChannelNumberFollowersUpdated;

            // A profile channel takes the four interaction settings as they are, the last being
            // Google. Any other channel enables Facebook, Twitter or Instagram when either the
            // session has a fake identity for that provider or the setting is on, and always
            // enables YouTube.
            if (channel.IsProfileChannel)
            {
                channelManager.Create(channel, Settings.InteractWithFacebook, Settings.InteractWithTwitter, Settings.InteractWithInstagram, Settings.InteractWithGoogle, TokenForQueriesChecker.CancellationToken);
            }
            else
            {
                var hasFacebook = sessionManager.Session.FakeIdentities.Any(d => d.Provider == SocialNetworkTypes.Facebook.ToString()) || Settings.InteractWithFacebook;
                var hasTwitter = sessionManager.Session.FakeIdentities.Any(d => d.Provider == SocialNetworkTypes.Twitter.ToString()) || Settings.InteractWithTwitter;
                var hasInstagram = sessionManager.Session.FakeIdentities.Any(d => d.Provider == SocialNetworkTypes.Instagram.ToString()) || Settings.InteractWithInstagram;
                var hasYoutube = true;
                channelManager.Create(channel, hasFacebook, hasTwitter, hasInstagram, hasYoutube, TokenForQueriesChecker.CancellationToken);
            }
        }

        /// <summary>
        /// Explicit interface events that add to and remove from the private delegate fields, which
        /// the handlers above test for null before doing work.
        /// </summary>
        event EventHandler<IEnumerable<PostBase>> IChannelContentManager.OnChannelContentRetrieved
        {
            add { onChannelContentRetrieved += value; }
            remove { onChannelContentRetrieved -= value; }
        }

        event EventHandler<IEnumerable<PostBase>> IChannelContentManager.OnOldChannelContentRetrieved
        {
            add { onOldChannelContentRetrieved += value; }
            remove { onOldChannelContentRetrieved -= value; }
        }

        event EventHandler<IEnumerable<PostBase>> IChannelContentManager.OnNewChannelContentRetrieved
        {
            add { onNewChannelContentRetrieved += value; }
            remove { onNewChannelContentRetrieved -= value; }
        }

        event EventHandler<Channel> IChannelContentManager.OnChannelDataUpdated
        {
            add { onChannelDataUpdated += value; }
            remove { onChannelDataUpdated -= value; }
        }

        event EventHandler IChannelContentManager.OnDataError
        {
            add { ondataError += value; }
            remove { ondataError -= value; }
        }
    }
}
