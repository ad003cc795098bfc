/*
 * Validates proposed channel names and creates new channels for the signed-in user. A channel is
 * built locally from the session's username and the caller's options, then sent through the
 * customization service. Once the server returns a positive id, the channel is added to the data
 * storage given earlier through Load. A profile channel is also subscribed to the user's linked
 * social accounts, a non-profile channel triggers a cache upload, and an optional media item is
 * uploaded in the background. Load must run before CreateChannels, since the storage field is
 * otherwise null when the channel is added.
 */
using Mivalor.Logic.SessionLogic;
using Mivalor.Logic.DataLogic.ChannelLogic;
using System.Threading.Tasks;
using Mivalor.Logic.DataLogic;
using Bellalix.Models.Channels;
using Mivalor.Logic.DataLogic.ChannelContentLogic;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using System;
using Bellalix.Models.Server.Channels;
using System.Collections.Generic;
using Bellalix.ServerConnection.Managers;

namespace Mivalor.Logic.OnBoarding
{
    public class CreateChannelManager : ICreateChannelManager
    {
        private readonly ISessionManager sessionManager;
        private readonly IChannelCustomization channelCustomization;
        private readonly IFeedYourChannelManager feedYourChannelManager;
        private readonly ISubscriptionManager subscriptionManager;
        private readonly IUserDialogs userDialogs;
        private readonly ILocalize localizeService;
        private readonly IChannelContentUploader channelContentUploader;
        /// <summary>
        /// Not readonly because it is set by Load rather than the constructor; CreateChannels uses
        /// it after a successful create.
        /// </summary>
        private DataStorage dataStorage;
        private readonly ICacheLogicManager cacheManager;
        private readonly IConnectionChannelsManager channelsManager;

        public CreateChannelManager(ISessionManager sessionManager, IChannelCustomization channelCustomization,
            IFeedYourChannelManager feedYourChannelManager, ISubscriptionManager subscriptionManager,
            IUserDialogs userDialogs, ILocalize localizeService, IChannelContentUploader channelContentUploader,
            ICacheLogicManager cacheManager, IConnectionChannelsManager channelsManager)
        {
            this.feedYourChannelManager = feedYourChannelManager;
            this.channelCustomization = channelCustomization;
            this.sessionManager = sessionManager;
            this.subscriptionManager = subscriptionManager;
            this.userDialogs = userDialogs;
            this.localizeService = localizeService;
            this.channelContentUploader = channelContentUploader;
            this.cacheManager = cacheManager;
            this.channelsManager = channelsManager;
        }

        public void Load(DataStorage dataStorage)
        {
            this.dataStorage = dataStorage;
        }

        /// <summary>
        /// Length is checked locally before any server call. Names shorter than 3 or longer than 18
        /// characters raise an alert and return false, so "ab" never reaches the server while "abc"
        /// does. Only names of 3 to 18 characters are checked remotely, and an unavailable name
        /// also raises an alert before false is returned.
        /// </summary>
        public async Task<bool> IsChannelNameAvailable(string channelName)
        {
            if (channelName.Length < 3)
            {
                userDialogs.Alert(localizeService.GetString("ChannelNameMandatory"), localizeService.GetString("ChannelError"), string.Empty);
                return false;
            }
            if (channelName.Length > 18)
            {
                userDialogs.Alert(localizeService.GetString("GetStartChannelTooLong"), localizeService.GetString("ChannelError"));
                return false;
            }
            var available = await channelsManager.IsChannelNameAvailable(channelName);
            if (!available)
                userDialogs.Alert(localizeService.GetString("GetStartLabalAdvert"), localizeService.GetString("ChannelError"), string.Empty);
            return available;
        }

        /// <summary>
        /// Returns the created channel carrying its server id, or null when creation returns zero
        /// or less; in that case nothing is stored, subscribed or uploaded.
        /// </summary>
        public async Task<Channel> CreateChannels(string nameChannels, String color = null, MediaItem mediaItem = null, bool isProfile = true, string description = null,
            List<SocialNetwork> socialNetworks = null)
        {
            if (socialNetworks == null)
            {
                socialNetworks = new List<SocialNetwork>();
            }

            var newChannel = new Channel
            {
                IsProfileChannel = isProfile,
                Name = nameChannels.ToLower(),
                OwnerName = sessionManager.Session.Username,
                IsMyChannel = true,
                ReadAccess = AccessType.PublicChannel,
                IsEditable = true,
                Description = description,
                SocialNetworks = socialNetworks
            };

            // A null, empty or whitespace color leaves the channel's Color unset rather than
            // assigning a blank value.
            if (!string.IsNullOrWhiteSpace(color))
            {
                newChannel.Color = color;
            }
            var result = await channelCustomization.CreateChannel(newChannel);
            if (result > 0)
            {
                // The server's numeric result becomes the string id, e.g. 42 becomes "42", before
                // the channel is subscribed or stored.
                newChannel.Id = result.ToString();
                if (isProfile)
                {
                    await feedYourChannelManager.SubscribeAccount(newChannel);

                }
                dataStorage.AddToMyChannels(newChannel);
                if (!newChannel.IsProfileChannel)
                {
                    // Only non-profile channels push the storage through the cache manager here;
                    // profile channels get their refresh through SubscribeAccount when it
                    // succeeds.
                    cacheManager.Upload(dataStorage, refreshChannelsIfNecessary: true, forceRefresh: false);
                }
                if (mediaItem != null)
                {
                    // The upload is started on the thread pool and not awaited, so the channel is
                    // returned without waiting for the media to finish uploading.
                    Task.Run(() => channelContentUploader.Upload(newChannel, mediaItem));
                }

                return newChannel;
            }
            return null;
        }

        public void Logout()
        {
            sessionManager.Logout();
        }
    }
}
