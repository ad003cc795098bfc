/*
 * Applies a user's linked identities to the per-network managers. Each Identity is routed by its
 * Provider string to the Facebook, Twitter, Instagram or YouTube manager, and the matching
 * Settings.InteractWith flag records whether it came from the real list (true) or the fake list
 * (false). Real identities are processed before fake ones. So when a provider appears in both
 * lists, the fake identity is applied last: it replaces the account and leaves the flag false.
 */
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.SocialMedia.Facebook;
using Bellalix.Models.Server.SocialMedia.Instagram;
using Bellalix.Models.Server.SocialMedia.Twitter;
using Bellalix.Models.Server.Users;
using Bellalix.Models.Views;
using Bellalix.ServerConnection.FacebookConnection;
using Bellalix.ServerConnection.InstagramConnection;
using Bellalix.ServerConnection.TwitterConnection;
using Bellalix.ServerConnection.YoutubeConnection;
using Plugin.Settings;
using System.Collections.Generic;

namespace Mivalor.Logic.SessionLogic
{
    public class SocialAccountsManager : ISocialAccountsManager
    {

        private readonly IFacebookManager facebookManager;
        private readonly ITwitterManager twitterManager;
        private readonly IInstagramManager instagramManager;
        private readonly IYoutubeManager youtubeManager;

        public SocialAccountsManager(IFacebookManager facebookManager,
                                     ITwitterManager twitterManager,
                                     IInstagramManager instagramManager,
                                     IYoutubeManager youtubeManager)
        {
            this.facebookManager = facebookManager;
            this.twitterManager = twitterManager;
            this.instagramManager = instagramManager;
            this.youtubeManager = youtubeManager;
        }

        /// <summary>
        /// A null identity list is skipped, but a null session throws. Providers missing from both
        /// lists keep whatever account and flag they already had, because nothing is cleared here.
        /// </summary>
        public void CheckAccounts(Session session)
        {
            if (session.Identities != null)
            {
                CheckIdentities(session.Identities, true);
            }

            if (session.FakeIdentities != null)
            {
                CheckIdentities(session.FakeIdentities, false);
            }
        }

        /// <summary>
        /// Only Google has an effect, clearing the YouTube account. Other networks are left as they
        /// are, and no Settings flag is reset.
        /// </summary>
        public void removeSocialTokens(SocialNetworkType socialNetwork)
        {
            if (socialNetwork == SocialNetworkType.Google)
            {
                youtubeManager.SetCurrentAccount(null);
            }
        }

        /// <summary>
        /// Each Provider is compared with a ChannelSubscriptionTypes member name using ordinal
        /// string equality, so casing must match exactly. Unknown providers are ignored, and a
        /// later identity for the same provider overrides an earlier one.
        /// </summary>
        private void CheckIdentities(IEnumerable<Identity> identities, bool originalIdentities)
        {
            foreach (Identity identity in identities)
            {
                if (identity.Provider == ChannelSubscriptionTypes.Facebook.ToString())
                {
                    facebookManager.SetCurrentAccount(identity);
                    Settings.InteractWithFacebook = originalIdentities;
                }
                else if (identity.Provider == ChannelSubscriptionTypes.Twitter.ToString())
                {
                    twitterManager.SetCurrentAccount(identity);
                    Settings.InteractWithTwitter = originalIdentities;
                }
                else if (identity.Provider == ChannelSubscriptionTypes.Instagram.ToString())
                {
                    instagramManager.SetCurrentAccount(identity);
                    Settings.InteractWithInstagram = originalIdentities;
                }
                else if (identity.Provider == ChannelSubscriptionTypes.Android.ToString())//Android youtube
                {
                    youtubeManager.SetCurrentAccount(identity);
                    Settings.InteractWithGoogle = originalIdentities;
                }
            }
        }

    }
}
