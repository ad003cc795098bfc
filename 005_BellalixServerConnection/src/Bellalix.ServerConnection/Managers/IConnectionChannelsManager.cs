/*
 * Channel-level server contract on top of IConnectionManager. It covers reading channel lists
 * (own, public, top, magazines, packages), editing and ordering channels, subscriptions and
 * premium payments, tunemoji lists, media URLs for tracks, radio, podcasts and offline use, and
 * nearby drops. Most calls are awaitable and report success as bool; CreateChannel returns an int
 * and the URL getters return strings.
 */
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.Channels;
using System.Collections.Generic;
using System.Threading.Tasks;
using Channel = Bellalix.Models.Channels.Channel;
using System.Threading;
using Bellalix.Models.Channels;
using Bellalix.Models.Channels.Social.SocialModel;

namespace Bellalix.ServerConnection.Managers
{
    public interface IConnectionChannelsManager : IConnectionManager
    {
        Task<IEnumerable<ChannelData>> GetMyChannels();
        Task<IEnumerable<ChannelData>> GetPublicChannels();
        Task<ChannelData> GetChannel(string id, CancellationToken cancellationToken);
        Task<ChannelData> GetProfileChannel();
        Task<bool> UpdateChannel(ChannelData channel);
        Task<bool> RemoveChannelLocation(string channelId);
        Task<bool> AddSubscriptionSocialMedia(SocialNetworkTypes provider);
        Task<Lyrics> GetLyrics(string id, CancellationToken cancellationToken);
        /// <summary>
        /// category defaults to null, so callers may request top channels without a category.
        /// </summary>
        Task<IEnumerable<ChannelData>> GetTopChannels(int quantity, Category category = null);
        /// <summary>
        /// Takes the Channel model plus phone number and PaymentMethods, unlike most calls here,
        /// which take a ChannelData or a string id.
        /// </summary>
        Task<bool> SubscribePremiumChannel(Channel channel, string numberPhone, PaymentMethods paymentMethod);
        Task<IEnumerable<PackageChannel>> GetPackageChannels();
        Task<bool> UnSubscribePremiumChannel(string id);
        Task<Payment> SubscriptionPayment(Channel channel);
        Task<bool> SendPromotionCode(string promotionCode = "", string country = "");
        Task<bool> DeleteChannel(string id);
        /// <summary>
        /// Returns an int, unlike UpdateChannel and DeleteChannel, which return bool.
        /// </summary>
        Task<int> CreateChannel(ChannelData channel);
        Task<bool> AddSubscriptions(string id);
        Task<bool> RemoveSubscriptions(string id);
        Task<bool> AddSocialNetworks(string channelId, IEnumerable<SocialNetwork> socialNetworks);
        Task<IEnumerable<ChannelData>> GetMagazines();
        Task<IEnumerable<Models.Server.TuneMojis.TuneMoji>> GetNewsTuneMojis();
        Task<IEnumerable<Models.Server.TuneMojis.TuneMoji>> GetPopularTuneMojis();
        Task<IEnumerable<Models.Server.TuneMojis.TuneMoji>> GetTrendingTuneMojis();
        Task<Models.Server.TuneMojis.TuneMoji> GetTuneMoji(string id);
        Task<bool> IsChannelNameAvailable(string text);
        Task<bool> OrderChannels(IEnumerable<string> idsOrdered);
        /// <summary>
        /// bitrate is a string and defaults to "96" when omitted.
        /// </summary>
        Task<string> GetTrackUrl(string id, string bitrate = "96");
        Task<string> GetRadioUrl(string id);
        Task<string> GetPodcastUrl(string id);
        /// <summary>
        /// parameters is typed as object, so its shape is left to the implementation.
        /// </summary>
        Task<OfflineTrack> GetOfflineUrl(string id, object parameters);
        /// <summary>
        /// Longitude comes before latitude in this signature; quantity defaults to 100 when
        /// omitted.
        /// </summary>
        Task<IEnumerable<DropElement>> GetNearbyDrops(double longitude, double latitude, int distance, CancellationToken cancellationToken, int quantity = 100);
        Task<Models.Server.Channels.CategoriesData> GetCategories();
        /// <summary>
        /// Void and not awaitable, so callers cannot observe whether the view was recorded.
        /// </summary>
        void Viewed(string id);
        /// <summary>
        /// Takes integer ids, unlike the string ids used elsewhere; both dates are nullable.
        /// </summary>
        Task<IEnumerable<PostModel>> GetChannelsContent(int[] id, System.DateTime? startDate, System.DateTime? endDate, int quantity, CancellationToken cancellationToken);
    }
}
