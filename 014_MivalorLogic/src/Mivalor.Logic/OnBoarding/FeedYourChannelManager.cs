/*
 * Links and unlinks social accounts through the session manager and turns the session's identity
 * list into social network and feed models. SubscribeAccount attaches the user's linked identities
 * to a channel, then asks the connection channels manager to add a social media subscription for
 * each identity. If any subscription succeeds, it reloads the user's channels into the shared data
 * manager's storage and raises the my-channels update event. GetMissingSocialNetworks builds on
 * GetMyFeeds to report which of the four supported networks lack a linked identity. The
 * identity-reading methods depend on an active session.
 */
using System;
using System.Collections.Generic;
using Mivalor.Logic.DataLogic;
using System.Threading.Tasks;
using System.Linq;
using Bellalix.Models.Channels;
using Bellalix.Utils.Tools;
using Mivalor.Logic.DataLogic.ChannelLogic;
using Bellalix.Utils.AppMessage;
using Bellalix.Models.Server.Users;
using Bellalix.Models.ModelClient;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Views;
using Bellalix.Models.ServerConnection.Server;
using Mivalor.Logic.SessionLogic;
using Mivalor.Logic.DataLogic.ChannelContentLogic;
using XLabs.Ioc;
using Bellalix.ServerConnection.Managers;

namespace Mivalor.Logic.OnBoarding
{
    public class FeedYourChannelManager : IFeedYourChannelManager
    {
        private readonly ISessionManager sessionManager;
        private readonly IChannelCustomization channelCustomization;
        private readonly IUserDialogs userDialogs;
        private readonly ILocalize localizeService;
        private readonly ICacheLogicManager cacheManager;
        private readonly IUpdateManager updateManager;
        private readonly IServerDataLoader serverDataLoader;
        /// <summary>
        /// Reset at the start of each SubscribeAccount call and set once at least one social media
        /// subscription succeeds; it decides whether channels are reloaded and true is returned.
        /// </summary>
        private bool addChannelsToFavorites;

        public FeedYourChannelManager(ISessionManager sessionManager, IChannelCustomization channelCustomization,
            IUserDialogs userDialogs, ILocalize localizeService, ICacheLogicManager cacheManager,
            IUpdateManager updateManager,
            IServerDataLoader serverDataLoader)
        {
            this.sessionManager = sessionManager;
            this.channelCustomization = channelCustomization;
            this.userDialogs = userDialogs;
            this.localizeService = localizeService;
            this.cacheManager = cacheManager;
            this.updateManager = updateManager;
            this.serverDataLoader = serverDataLoader;
        }

        /// <summary>
        /// Leaves every dependency null; in that state the null check in SubscribeAccount makes it
        /// return false.
        /// </summary>
        public FeedYourChannelManager()
        {

        }

        public async Task<bool> LinkAccounts(SocialConnection socialConnection = null)
        {
            return await sessionManager.LinkAccounts(socialConnection);
        }

        public async Task<bool> UnLinkAccounts(SocialNetworkType socialNetwork)
        {
            return await sessionManager.UnlinkAccount(socialNetwork);
        }

        /// <summary>
        /// Returns true only when the networks are added to the channel and at least one
        /// subscription call succeeds. A missing session or identity list, a failed add, or every
        /// subscription failing gives false, and an empty identity list always gives false because
        /// the subscription loop never runs.
        /// </summary>
        public async Task<bool> SubscribeAccount(Channel channel)
        {
            addChannelsToFavorites = false;
            if (sessionManager != null && sessionManager.Session != null && sessionManager.Session.Identities != null)
            {


                IList<SocialNetwork> Sn = new List<SocialNetwork>();
                foreach (var item in sessionManager.Session.Identities)
                {
                    // Each identity becomes a network whose id is the provider key and whose name
                    // is the username. "Google" is treated as YouTube, and a provider matching
                    // none of the names keeps the default Type.
                    var NewSn = new SocialNetwork { Id = item.ProviderKey, Name = item.Username };
                    if (item.Provider == SocialNetworkTypes.Facebook.ToString())
                    {
                        NewSn.Type = SocialNetworkTypes.Facebook;
                    }
                    else if (item.Provider == SocialNetworkTypes.Twitter.ToString())
                    {
                        NewSn.Type = SocialNetworkTypes.Twitter;
                    }
                    else if (item.Provider == SocialNetworkTypes.Instagram.ToString())
                    {
                        NewSn.Type = SocialNetworkTypes.Instagram;
                    }
                    else if (item.Provider == SocialNetworkTypes.Youtube.ToString())
                    {
                        NewSn.Type = SocialNetworkTypes.Youtube;
                    }
                    else if (item.Provider == "Google")
                    {
                        NewSn.Type = SocialNetworkTypes.Youtube;
                    }
                    Sn.Add(NewSn);
                }

                if (await channelCustomization.AddSocialNetworks(channel, Sn))
                {
                    foreach (var item in sessionManager.Session.Identities)
                    {
                        // Facebook is the starting value, and only Facebook, Twitter and Google
                        // are matched below, so any other provider, Instagram included, is
                        // subscribed with the Facebook value.
                        SocialNetworkTypes sn = SocialNetworkTypes.Facebook;

                        if (SocialNetworkTypes.Facebook.ToString() == item.Provider)
                            sn = SocialNetworkTypes.Facebook;
                        else if (SocialNetworkTypes.Twitter.ToString() == item.Provider)
                            sn = SocialNetworkTypes.Twitter;
                        else if ("Google" == item.Provider)
                            sn = SocialNetworkTypes.Youtube;

                        // Resolved from the container inside the loop rather than injected, so it
                        // is looked up once per identity.
                        var connectionChannelsManager = Resolver.Resolve<IConnectionChannelsManager>();
                        if (await connectionChannelsManager.AddSubscriptionSocialMedia(sn))
                        {
                            addChannelsToFavorites = true;
                        }
                    }

                    if (addChannelsToFavorites)
                    {
                        // Reloads channels into the storage of the resolved data manager; the cast
                        // requires IDataManager to resolve to DataManager. The update event that
                        // follows lets listeners refresh their channel lists.
                        await serverDataLoader.LoadMyChannels(((DataManager)Resolver.Resolve<IDataManager>()).dataStorage);
                        updateManager.UpdateMyChannelsEvent();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same mapping as the first loop of SubscribeAccount but, unlike GetMyFeeds, has
        /// no guard for a missing session or identity list.
        /// </summary>
        public List<SocialNetwork> GetMyFeedsList()
        {
            List<SocialNetwork> feeds = new List<SocialNetwork>();
            foreach (var item in sessionManager.Session.Identities)
            {
                var NewFeed = new SocialNetwork { Id = item.ProviderKey, Name = item.Username };
                if (item.Provider == SocialNetworkTypes.Facebook.ToString())
                {
                    NewFeed.Type = SocialNetworkTypes.Facebook;
                }
                else if (item.Provider == SocialNetworkTypes.Twitter.ToString())
                {
                    NewFeed.Type = SocialNetworkTypes.Twitter;
                }
                else if (item.Provider == SocialNetworkTypes.Instagram.ToString())
                {
                    NewFeed.Type = SocialNetworkTypes.Instagram;
                }
                else if (item.Provider == SocialNetworkTypes.Youtube.ToString())
                {
                    NewFeed.Type = SocialNetworkTypes.Youtube;
                }
                else if (item.Provider == "Google")
                {
                    NewFeed.Type = SocialNetworkTypes.Youtube;
                }


                feeds.Add(NewFeed);
            }

            return feeds;
        }

        public IEnumerable<Feed> GetMyFeeds()
        {
            IList<Feed> feeds = new List<Feed>();
            // With no session or identity list an empty list comes back, which makes
            // GetMissingSocialNetworks report all four networks.
            if (sessionManager.Session == null || sessionManager.Session == null || sessionManager.Session.Identities == null)
                return feeds;
            foreach (var item in sessionManager.Session.Identities)
            {
                var NewFeed = new Feed { UserName = item.Username, Id = item.ProviderKey };

                // Provider names are matched as exact, case-sensitive literals. "Google" maps to
                // YouTube, and unknown providers leave SocialNetwork at its default.
                switch (item.Provider)
                {
                    case "Facebook":
                        NewFeed.SocialNetwork = SocialNetworkType.Facebook;
                        break;
                    case "Twitter":
                        NewFeed.SocialNetwork = SocialNetworkType.Twitter;
                        break;
                    case "Instagram":
                        NewFeed.SocialNetwork = SocialNetworkType.Instagram;
                        break;
                    case "Youtube":
                        NewFeed.SocialNetwork = SocialNetworkType.Youtube;
                        break;
                    case "Google":
                        NewFeed.SocialNetwork = SocialNetworkType.Youtube;
                        break;
                    default:
                        break;
                }

                feeds.Add(NewFeed);
            }
            return feeds;
        }

        /// <summary>
        /// Both branches start from Facebook, Twitter, Instagram and YouTube, but linked networks
        /// are removed only when isMyChannel is true; with false all four are returned. Example: a
        /// session linked to Twitter and Google, with isMyChannel true, yields Facebook and
        /// Instagram.
        /// </summary>
        public IEnumerable<SocialNetworkType> GetMissingSocialNetworks(bool isMyChannel = false)
        {
            var identities = this.GetMyFeeds();
            IList<SocialNetworkType> networks;

            if (isMyChannel)
                networks = new List<SocialNetworkType>() { SocialNetworkType.Facebook, SocialNetworkType.Twitter, SocialNetworkType.Instagram, SocialNetworkType.Youtube };
            else
                networks = new List<SocialNetworkType>() { SocialNetworkType.Facebook, SocialNetworkType.Twitter, SocialNetworkType.Instagram, SocialNetworkType.Youtube };

            if (isMyChannel)
            {
                foreach (var feed in identities)
                {
                    // The Contains check means a second identity for the same network is skipped
                    // instead of being removed twice.
                    if (networks.Contains(feed.SocialNetwork))
                        networks.Remove(feed.SocialNetwork);
                }
            }
            return networks;
        }

    }


}
