/*
 * Handles following, unfollowing and premium subscriptions for channels, keeping the server, push
 * topics, channel flags, the shared DataStorage and the cache in step. Each change checks the
 * network first and returns false when it is unavailable. It then awaits the server call and
 * changes local state only when the server reports success. Load must supply the DataStorage
 * before any call that can succeed, because those paths write to it. A successful premium
 * subscription also triggers a request for that channel's content.
 */
using System.Linq;
using System.Threading.Tasks;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.Tools;
using Mivalor.Logic.DataLogic.ChannelContentLogic;
using Bellalix.Services.PushNotifications;

namespace Mivalor.Logic.DataLogic.ChannelLogic
{
    public class SubscriptionManager : ISubscriptionManager
    {
        private readonly IConnectionChannelsManager channelsManager;
        private readonly ICacheLogicManager cacheManager;
        private readonly INetworkChecker networkChecker;
        private readonly IMessagingManager messagingManager;
        private readonly IChannelContentManager channelContentManager;
        private readonly IAuxiliarMethods auxiliarMethods;
        /// <summary>
        /// Shared storage set by Load; the subscription methods add channels to and remove them
        /// from its MyChannels list.
        /// </summary>
        private DataStorage dataStorage;

        public SubscriptionManager(IConnectionChannelsManager channelsManager, ICacheLogicManager cacheManager, INetworkChecker networkChecker, IMessagingManager messagingManager, IChannelContentManager channelContentManager, IAuxiliarMethods auxiliarMethods)
        {
            this.channelsManager = channelsManager;
            this.cacheManager = cacheManager;
            this.networkChecker = networkChecker;
            this.messagingManager = messagingManager;
            this.channelContentManager = channelContentManager;
            this.auxiliarMethods = auxiliarMethods;
        }

        public void Load(DataStorage dataStorage)
        {
            this.dataStorage = dataStorage;
        }

        public async Task<bool> AddSubscription(Channel channel)
        {
            if (!networkChecker.IsNetworkAvailable())
            {
                return false;
            }

            if (await channelsManager.AddSubscriptions(channel.Id))
            {
                // The push topic is joined only after the server accepts, so a rejected request
                // leaves notifications unchanged.
                messagingManager.SubscribeToChannel(channel.Id);
                
                channel.IsFollowing = true;
                channel.IsSubscribed = true;

                // The Id check stops a channel that is already in MyChannels from being added
                // twice; in that case the flags are still set, but neither the channel nor the
                // storage is uploaded again.
                if (!dataStorage.MyChannels.Any(c => c.Id == channel.Id))
                {
                    dataStorage.AddToMyChannels(channel);
                    cacheManager.Upload(channel); cacheManager.Upload(dataStorage, true, true);
                }

                return true;
            }

            return false;
        }

        public async Task<bool> RemoveSubscription(Channel channel)
        {
            if (!networkChecker.IsNetworkAvailable())
            {
                return false;
            }

            if (await channelsManager.RemoveSubscriptions(channel.Id))
            {
                // Only IsFollowing is cleared here; IsSubscribed keeps whatever value it had.
                messagingManager.UnsubscribeToChannel(channel.Id);
                channel.IsFollowing = false;
                dataStorage.RemoveFromMyChannels(channel);
                cacheManager.Upload(dataStorage, true, true);

                return true;
            }

            return false;
        }

        public async Task<bool> SubscribePremiumChannel(Channel channel, string phone, PaymentMethods paymentMethod)
        {
            if (!networkChecker.IsNetworkAvailable())
            {
                return false;
            }

            // The whole Channel object is sent along with the phone and payment method, unlike the
            // follow calls, which send only the id.
            if (await channelsManager.SubscribePremiumChannel(channel, phone, paymentMethod))
            {
                channel.IsSubscribed = true;
                channel.IsPremiumContentAvailable = true;
                dataStorage.AddToMyChannels(channel);
                cacheManager.Upload(dataStorage, true);

                // The content request is not awaited, so true is returned without waiting for the
                // content to arrive.
                channelContentManager.GetChannelContent(channel.Id);

                return true;
            }

            return false;
        }

        public async Task<bool> UnSubscribePremiumChannel(Channel channel)
        {
            if (!networkChecker.IsNetworkAvailable())
            {
                return false;
            }

            if (await channelsManager.UnSubscribePremiumChannel(channel.Id))
            {
                channel.IsSubscribed = false;
                dataStorage.RemoveFromMyChannels(channel);
                cacheManager.Upload(dataStorage, true);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes straight through to the server manager and skips the network check the other
        /// methods make.
        /// </summary>
        public async Task<Payment> SubscriptionPayment(Channel channel)
        {
            return await channelsManager.SubscriptionPayment(channel);
        }

        /// <summary>
        /// Blank arguments get defaults: an empty or whitespace code becomes "generic join" and a
        /// blank country comes from auxiliarMethods.GetCountryCode. So calling SendPromotionCode()
        /// with no arguments sends ("generic join", that country code).
        /// </summary>
        public void SendPromotionCode(string code = "", string country = "")
        {
            if (string.IsNullOrWhiteSpace(code))
            {
                code = "generic join";
            }
            if (string.IsNullOrWhiteSpace(country))
            {
                country = auxiliarMethods.GetCountryCode();
            }
            channelsManager.SendPromotionCode(code, country);
        }
    }
}
