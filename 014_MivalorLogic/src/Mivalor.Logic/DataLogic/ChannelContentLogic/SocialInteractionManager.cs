/*
 * Handles likes, shares and retweets on posts from Facebook, Twitter, Instagram, YouTube and
 * Mivalor. Each action goes to the matching network manager or the share service, and the result
 * is mirrored into the cached channel data in DataStorage. FindAssetAndStoreData finds the post's
 * asset, at channel level or nested in a MultinetworkAsset, applies the change and uploads the
 * channel to the cache manager. For Facebook shares of Mivalor posts, the sharingOnFacebook flag
 * makes UrlBuilt post the URL the share service builds. When an account is not linked, a dialog is
 * shown whose confirm action raises OnCustomizeYourChannel.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using Bellalix.Models;
using Bellalix.Models.Channels;
using Bellalix.Models.Views;
using Bellalix.Channels.Logic;
using Bellalix.ServerConnection.FacebookConnection;
using Bellalix.ServerConnection.InstagramConnection;
using Bellalix.ServerConnection.Managers;
using Bellalix.ServerConnection.TwitterConnection;
using Bellalix.ServerConnection.YoutubeConnection;
using Bellalix.Services.ShareService;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Plugin.Geolocator.Abstractions;
using Mivalor.Logic.DataLogic.ChannelLogic;
using Mivalor.Logic.GPSLogic;

namespace Mivalor.Logic.DataLogic.ChannelContentLogic
{
    public class SocialInteractionManager : ISocialInteractionManager
    {
        private readonly IFacebookManager facebookManager;
        private readonly ITwitterManager twitterManager;
        private readonly IInstagramManager instagramManager;
        private readonly IYoutubeManager youtubeManager;
        /// <summary>
        /// Replaced with a new source on each YouTube like, and its token is passed to LikePost.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private readonly IConnectionChannelContentManager channelContentManager;
        private readonly ICacheLogicManager cacheLogicManager;
        private readonly IShareService shareService;
        private readonly IUserDialogs userDialog;
        private readonly ILocalize localizeService;
        private readonly INetworkChecker networkChecker;
        /// <summary>
        /// Not readonly: Load swaps in another storage, and every cache lookup below reads
        /// whichever instance is current.
        /// </summary>
        private DataStorage dataStorage;
        private EventHandler onCustomizeYourChannel;
        /// <summary>
        /// Set by ShareOnFacebook for Mivalor posts, then read and cleared by UrlBuilt when the
        /// share service reports a built URL.
        /// </summary>
        private bool sharingOnFacebook;

        public SocialInteractionManager(IFacebookManager facebookManager, ITwitterManager twitterManager, IInstagramManager instagramManager, IYoutubeManager youtubeManager, IConnectionChannelContentManager channelContentManager, ICacheLogicManager cacheLogicManager, IShareService shareService, IUserDialogs userDialog, ILocalize localizeService, DataStorage dataStorage, INetworkChecker networkChecker)
        {
            this.facebookManager = facebookManager;
            this.twitterManager = twitterManager;
            this.instagramManager = instagramManager;
            this.youtubeManager = youtubeManager;
            this.channelContentManager = channelContentManager;
            this.cacheLogicManager = cacheLogicManager;
            this.shareService = shareService;
            this.userDialog = userDialog;
            this.localizeService = localizeService;
            this.dataStorage = dataStorage;
            this.networkChecker = networkChecker;
            // UrlBuilt needs this subscription to finish Facebook shares of Mivalor posts.
            this.shareService.OnUrlBuilded += UrlBuilt;
        }

        public void Load(DataStorage dataStorage)
        {
            this.dataStorage = dataStorage;
        }

        /// <summary>
        /// Toggles the like state: the local flag and count change first, then the network call and
        /// the cache update follow. On unlike the count stops at 0; for example, Likes 0 with
        /// IsLiked true toggles to false and Likes stays 0.
        /// </summary>
        public void Like(PostBase post)
        {
            if (!CanInteract(post))
                return;

            post.IsLiked = !post.IsLiked;

            if (post.IsLiked)
            {
                post.Likes++;
            }
            else
            {
                post.Likes = post.Likes > 0 ? post.Likes - 1 : 0;
            }
            if (post.SocialNetworkType == SocialNetworkType.Facebook)
            {
                facebookManager.LikePost(post.Id, post.IsLiked);
            }
            else if (post.SocialNetworkType == SocialNetworkType.Twitter)
            {
                twitterManager.Favourite(post.Id,post.IsLiked);
            }
            else if (post.SocialNetworkType == SocialNetworkType.Instagram)
            {
                instagramManager.LikePost(post.Id, post.IsLiked);
            }
            else if (post.SocialNetworkType == SocialNetworkType.Mivalor)
            {
                if (post.IsLiked)
                {
                    channelContentManager.Like(post.Id);
                }
                else
                {
                    channelContentManager.Unlike(post.Id);
                }
            }
            else if (post.SocialNetworkType == SocialNetworkType.Youtube)
            {
                cancellationTokenSource = new CancellationTokenSource();

                // YouTube has no unlike call here; removing a like is sent as
                // YoutubeLikeType.None.
                youtubeManager.LikePost(post.Id, post.IsLiked ? YoutubeLikeType.Like : YoutubeLikeType.None, cancellationTokenSource.Token);
            }

            // Copies the toggled flag and count onto the cached asset so the stored channel
            // matches the post.
            FindAssetAndStoreData(post, currentAsset =>
            {
                currentAsset.IsLiked = post.IsLiked;
                currentAsset.LikesNumber = post.Likes;
            });
        }

        /// <summary>
        /// Unlike Like(PostBase), this neither checks CanInteract nor toggles; it always sets the
        /// post to liked. The server is called only for Mivalor posts, but the post and cache
        /// change for any network when the story user's main channel is in storage. Single throws
        /// if the story or the nested post is absent or appears more than once.
        /// </summary>
        public void Like(GroupStoryPost groupStory, PostBase postBase)
        {
            if (postBase.SocialNetworkType == SocialNetworkType.Mivalor)
            {
                channelContentManager.Like(postBase.Id);
            }
            if (dataStorage.Channels.ContainsKey(groupStory.User.MainChannelId))
            {
                (dataStorage.Channels[groupStory.User.MainChannelId].Assets.Single(a => a.Id == groupStory.Id) as MultinetworkAsset).Assets.Single(a => a.Id == postBase.Id).IsLiked = true;
                postBase.IsLiked = true;
                postBase.Likes++;
                cacheLogicManager.Upload(dataStorage.Channels[groupStory.User.MainChannelId]);
            }
        }

        /// <summary>
        /// Mirror of the group-story Like, setting the flag to false and decrementing Likes.
        /// </summary>
        public void Unlike(GroupStoryPost groupStory, PostBase postBase)
        {
            if (postBase.SocialNetworkType == SocialNetworkType.Mivalor)
            {
                channelContentManager.Unlike(postBase.Id);
            }
            if (dataStorage.Channels.ContainsKey(groupStory.User.MainChannelId))
            {
                (dataStorage.Channels[groupStory.User.MainChannelId].Assets.Single(a => a.Id == groupStory.Id) as MultinetworkAsset).Assets.Single(a => a.Id == postBase.Id).IsLiked = false;
                postBase.IsLiked = false;
                postBase.Likes--;
                cacheLogicManager.Upload(dataStorage.Channels[groupStory.User.MainChannelId]);
            }
        }

        /// <summary>
        /// Shares through the share service with the user's name and a Best-resolution preview,
        /// then counts one more share on the cached asset.
        /// </summary>
        public void Share(PostBase post, string text = "")
        {
            ShareMivalorContent(post);

            FindAssetAndStoreData(post, currentAsset =>
            {
                currentAsset.SharesNumber++;
            });
        }

        /// <summary>
        /// Facebook posts are shared directly through the Facebook manager and counted in the
        /// cache. Mivalor posts are counted and go through the share service, with the flag set so
        /// UrlBuilt posts the resulting URL to Facebook. Any other network is also shared to
        /// Facebook, but its share count is not updated.
        /// </summary>
        public void ShareOnFacebook(PostBase postBase)
        {
            // When Facebook interaction is off, the user is offered to link the account;
            // confirming raises OnCustomizeYourChannel.
            if (!Settings.InteractWithFacebook)
                userDialog.AlertWithCancel(
                    string.Format(localizeService.GetString("SocialAccountNotLinked"),
                        postBase.SocialNetworkType.ToString()),
                    string.Format(localizeService.GetString("SocialAccountNotLinkedTittle"),
                        postBase.SocialNetworkType.ToString()), localizeService.GetString("SocialAccountGo"),
                    localizeService.GetString("CancelButton"),
                    () => onCustomizeYourChannel.Invoke(this, EventArgs.Empty));
 
            if (postBase.SocialNetworkType == SocialNetworkType.Facebook)
            {
                facebookManager.SharePost(postBase.TextData, postBase.Link);
                FindAssetAndStoreData(postBase, currentAsset =>
                {
                    currentAsset.SharesNumber++;
                });
            }
            else if (postBase.SocialNetworkType == SocialNetworkType.Mivalor)
            {
                // Set before ShareMivalor because UrlBuilt checks it when the share service raises
                // OnUrlBuilded.
                sharingOnFacebook = true;

                FindAssetAndStoreData(postBase, currentAsset =>
                {
                    currentAsset.SharesNumber++;
                });
                
                ShareMivalor(postBase);
            }
            else
            {
                 facebookManager.SharePost(postBase.TextData, postBase.Link);
            }
        }

        /// <summary>
        /// Mivalor posts are counted in the cache and shared through the share service; for any
        /// other network the supplied text is tweeted, with no cache update.
        /// </summary>
        public void ShareOnTwitter(PostBase postBase, string text)
        {
            if (!Settings.InteractWithTwitter)
                userDialog.AlertWithCancel(
                    string.Format(localizeService.GetString("SocialAccountNotLinked"),
                        postBase.SocialNetworkType.ToString()),
                    string.Format(localizeService.GetString("SocialAccountNotLinkedTittle"),
                        postBase.SocialNetworkType.ToString()), localizeService.GetString("SocialAccountGo"),
                    localizeService.GetString("CancelButton"),
                    () => onCustomizeYourChannel.Invoke(this, EventArgs.Empty));
            if (postBase.SocialNetworkType == SocialNetworkType.Mivalor)
            {
                FindAssetAndStoreData(postBase, currentAsset =>
                {
                    currentAsset.SharesNumber++;
                });
                ShareMivalor(postBase);
            }
            else
            {
                twitterManager.Tweet(text);
            }
        }

        public void Retweet(PostBase postBase)
        {
            if (!Settings.InteractWithTwitter)
                userDialog.AlertWithCancel(
                    string.Format(localizeService.GetString("SocialAccountNotLinked"),
                        postBase.SocialNetworkType.ToString()),
                    string.Format(localizeService.GetString("SocialAccountNotLinkedTittle"),
                        postBase.SocialNetworkType.ToString()), localizeService.GetString("SocialAccountGo"),
                    localizeService.GetString("CancelButton"),
                    () => onCustomizeYourChannel.Invoke(this, EventArgs.Empty));
            // Retweets by post id; no cached counter is changed here.
            twitterManager.ReTweet(postBase.Id);
        }

        #region Private methods

        /// <summary>
        /// Picks a preview image by exact runtime type: the first image of an ImagePost, the
        /// ImageData of a VideoPost or YoutubeVideoPost, otherwise an empty string. Subclasses of
        /// these types fall to the empty-image branch because GetType is compared exactly. Compared
        /// with ShareMivalorContent, it passes the post text instead of the user name, High instead
        /// of Best resolution, and false as the last flag.
        /// </summary>
        private void ShareMivalor(PostBase postBase)
        {
            if (postBase.GetType() == typeof(ImagePost))
            {
                shareService.SharePost(postBase.Id, ImageFormatService.ToSpecificFormat(((ImagePost)postBase).Images.First().Url, ResolutionType.High), postBase.TextData, false);
            }
            else if (postBase.GetType() == typeof(VideoPost) || postBase.GetType() == typeof(YoutubeVideoPost))
            {
                shareService.SharePost(postBase.Id, ImageFormatService.ToSpecificFormat(((VideoPostBase)postBase).ImageData.Url, ResolutionType.High), postBase.TextData, false);
            }
            else
            {
                shareService.SharePost(postBase.Id, string.Empty, postBase.TextData, false);
            }
        }

        /// <summary>
        /// Looks the channel up by MainChannelId first, then by user name; for example, if only
        /// post.User.Name is a key, that channel is used. The asset is searched at top level, then
        /// inside MultinetworkAssets. If no channel or asset is found, nothing happens. Otherwise
        /// the action runs and the whole channel is uploaded to the cache.
        /// </summary>
        private void FindAssetAndStoreData(PostBase post, Action<AssetBase> action)
        {

            if (dataStorage.Channels.ContainsKey(post.User.MainChannelId) || dataStorage.Channels.ContainsKey(post.User.Name))
            {
                var channelKey = dataStorage.Channels.ContainsKey(post.User.MainChannelId) ? post.User.MainChannelId : post.User.Name;
                Channel currentChannel = dataStorage.Channels[channelKey];

                AssetBase currentAsset = currentChannel.Assets.FirstOrDefault(a => a.Id == post.Id);

                if (currentAsset == null)
                {
                    currentAsset = SearchCurrentAsset(currentChannel,post.Id);
                }

                if (currentAsset != null && currentChannel != null)
                {
                    if (action != null)
                        action(currentAsset);
                    cacheLogicManager.Upload(currentChannel);
                }
            }
        }

        /// <summary>
        /// Runs for every URL the share service builds, but posts to Facebook only while
        /// sharingOnFacebook is set. Clearing the flag each time keeps later shares from being
        /// posted to Facebook.
        /// </summary>
        private void UrlBuilt(object sender, string url)
        {
            if (sharingOnFacebook)
            {
                facebookManager.SharePost(string.Empty, url);
            }
            
            sharingOnFacebook = false;
        }

        private void ShareMivalorContent(PostBase post)
        {
            if (post.GetType() == typeof(ImagePost))
            {
                shareService.SharePost(post.Id, ImageFormatService.ToSpecificFormat(((ImagePost)post).Images.First().Url, ResolutionType.Best), post.User.Name, true);
            }
            else if (post.GetType() == typeof(VideoPost) || post.GetType() == typeof(YoutubeVideoPost))
            {
                shareService.SharePost(post.Id, ImageFormatService.ToSpecificFormat(((VideoPostBase)post).ImageData.Url, ResolutionType.Best), post.User.Name, true);
            }
            else
            {
                shareService.SharePost(post.Id, string.Empty, post.User.Name, true);
            }
        }

        /// <summary>
        /// Returns true only when the network is allowed and a connection is available. Mivalor is
        /// always allowed, and other networks are allowed when their Interact setting is on.
        /// Otherwise offline mode shows a no-network alert, and every other case shows the
        /// link-account dialog. That includes an allowed network with no connection outside offline
        /// mode.
        /// </summary>
        private bool CanInteract(PostBase postBase)
        {
            if (postBase.SocialNetworkType == SocialNetworkType.Mivalor || (postBase.SocialNetworkType == SocialNetworkType.Facebook && Settings.InteractWithFacebook || postBase.SocialNetworkType == SocialNetworkType.Twitter && Settings.InteractWithTwitter ||
                (postBase.SocialNetworkType == SocialNetworkType.Instagram && Settings.InteractWithInstagram || postBase.SocialNetworkType == SocialNetworkType.Youtube && Settings.InteractWithGoogle)))
            {
                if (networkChecker.IsNetworkAvailable())
                    return true;
            }

            if (networkChecker.IsOfflineMode())
            {
                userDialog.Alert(localizeService.GetString("NoNetwork"));
                return false;
            }

            userDialog.AlertWithCancel(string.Format(localizeService.GetString("SocialAccountNotLinked"), postBase.SocialNetworkType.ToString()), string.Format(localizeService.GetString("SocialAccountNotLinkedTittle"), postBase.SocialNetworkType.ToString()),
               localizeService.GetString("SocialAccountGo"), localizeService.GetString("CancelButton"), () => onCustomizeYourChannel.Invoke(this, EventArgs.Empty));
            return false;
        }

        /// <summary>
        /// Returns the first nested asset with the post id, scanning MultinetworkAssets in channel
        /// order and matching their exact runtime type; it returns null when none match.
        /// </summary>
        private AssetBase SearchCurrentAsset(Channel channel, string postId)
        {
            foreach (var multinetworkAsset in channel.Assets.Where(a => a.GetType() == typeof(MultinetworkAsset)).ToList())
            {
                AssetBase asset = ((MultinetworkAsset)multinetworkAsset).Assets.FirstOrDefault(a => a.Id == postId);
                
                if(asset != null)
                    return asset;
            }

            return null;
        }

        #endregion


        /// <summary>
        /// Explicit interface event raised by the link-account dialogs' confirm action.
        /// </summary>
        event EventHandler ISocialInteractionManager.OnCustomizeYourChannel
        {
            add { onCustomizeYourChannel += value; }
            remove { onCustomizeYourChannel -= value; }
        }
    }
}
