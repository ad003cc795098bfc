/*
 * Builds a new channel for the signed-in user and fills it with one social network entry per
 * recognized login identity. It then registers the channel through the channels manager and
 * returns it as a Channel made by the channel factory. Create walks Session.Identities in order
 * and picks a private helper by the provider string. The Facebook, Instagram and YouTube helpers
 * ask their injected managers, while the Twitter helper reads the static TwitterManager account.
 * Entries that come back null are left out.
 */
using System.Threading;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.SocialMedia.Facebook;
using Bellalix.Models.Server.SocialMedia.Instagram;
using Bellalix.ServerConnection.FacebookConnection;
using Bellalix.ServerConnection.InstagramConnection;
using Bellalix.ServerConnection.Managers;
using Bellalix.ServerConnection.TwitterConnection;
using Bellalix.ServerConnection.YoutubeConnection;
using Bellalix.Utils.Factories;
using Mivalor.Logic.SessionLogic;
using System.Threading.Tasks;

namespace Mivalor.Logic.Factories
{
    public class ChannelCreator : IChannelCreator
    {
        #region Constructors
        private readonly ISessionManager sessionManager;
        private readonly IConnectionChannelsManager channelsManager;
        private readonly IChannelFactory channelFactory;
        private readonly IFacebookManager facebookManager;
        private readonly IInstagramManager instagramManager;
        private readonly IYoutubeManager youtubeManager;

        private CancellationTokenSource cancellationTokenSource;

        public ChannelCreator(ISessionManager sessionManager, IConnectionChannelsManager channelsManager, IChannelFactory channelFactory, IFacebookManager facebookManager, IInstagramManager instagramManager, IYoutubeManager youtubeManager)
        {
            this.sessionManager = sessionManager;
            this.channelsManager = channelsManager;
            this.channelFactory = channelFactory;
            this.facebookManager = facebookManager;
            this.instagramManager = instagramManager;
            this.youtubeManager = youtubeManager;
        }
        #endregion

        /// <summary>
        /// Both the owner name and the channel name come from the session username, and isProfile
        /// only sets MainChannel. Provider names are compared with exact, case-sensitive equality,
        /// so an identity whose provider matches none of the four strings adds nothing. Each
        /// matching identity triggers its own lookup, so two Facebook identities give two entries
        /// built from the same account data.
        /// </summary>
        public async Task<Channel> Create(bool isProfile = false)
        {
            var profileChannel = new ChannelData
                             {
                                 User = new UserData { Name = sessionManager.Session.Username },
                                 Name = sessionManager.Session.Username,
                                 MainChannel = isProfile
                             };

            foreach (var identity in sessionManager.Session.Identities)
            {
                SocialNetwork network = null;
                if (identity.Provider == "Facebook")
                {
                    network = await CreateFacebook();
                }
                else if (identity.Provider == "Twitter")
                {
                    network = CreateTwitter();
                }
                else if (identity.Provider == "Instagram")
                {
                    network = await CreateIntagram();
                }
                else if (identity.Provider == "Youtube")
                {
                    network = await CreateYoutube();
                }

                if (network != null)
                {
                    profileChannel.SocialNetworks.Add(network);
                }
            }
            // The server call has to finish first: its returned id is stored on the same
            // ChannelData that the factory then turns into the Channel.
            profileChannel.Id = await channelsManager.CreateChannel(profileChannel);
            return channelFactory.Create(profileChannel);
        }

        #region Private Methods

        /// <summary>
        /// Returns null when the Facebook manager yields no account, which makes Create skip the
        /// entry instead of adding an empty one.
        /// </summary>
        private async Task<SocialNetwork> CreateFacebook()
        {
            var facebookAccount = await facebookManager.GetUserInformation();
            if (facebookAccount != null)
            {
                return new SocialNetwork
                           {
                               Name = facebookAccount.Name,
                               Id = facebookAccount.Id,
                               Type = SocialNetworkTypes.Facebook
                           };
            }
            return null;
        }

        /// <summary>
        /// Reads the static logged Twitter account rather than an injected manager, with no null
        /// check, so a Twitter account has to be logged in before Create reaches a Twitter
        /// identity. The numeric user id is stored as text.
        /// </summary>
        private SocialNetwork CreateTwitter()
        {
           return new SocialNetwork
                       {
                           Name = TwitterManager.TwitterLoggedAccount.ScreenName,
                           Id = TwitterManager.TwitterLoggedAccount.UserId.ToString(),
                           Type = SocialNetworkTypes.Twitter
                       };
        }

        /// <summary>
        /// Follows the same pattern as the Facebook helper, except that the account fields sit
        /// under the Data property of the manager's response.
        /// </summary>
        private async Task<SocialNetwork> CreateIntagram()
        {
            var instagramAccount = await instagramManager.GetUserData();
            if (instagramAccount != null)
            {
                return new SocialNetwork
                           {
                               Name = instagramAccount.Data.Username,
                               Id = instagramAccount.Data.Id,
                               Type = SocialNetworkTypes.Instagram
                           };
            }
            return null;
        }

        private async Task<SocialNetwork> CreateYoutube()
        {
            // A new cancellation source is created on each call and kept in the field, replacing
            // the previous one.
            cancellationTokenSource = new CancellationTokenSource();
            await youtubeManager.GetMyData(cancellationTokenSource.Token);

            return new SocialNetwork
                       {
                           Name = "TODO",
                           Id = "TODO",
                           Type = SocialNetworkTypes.Youtube
                       };
        }

        #endregion


    }
}
