/*
 * Wraps the channel-side REST endpoints (channels, subscriptions, packages, promotion codes,
 * lyrics, tunemojis, media URLs, drops and the social timeline) behind async methods. Each method
 * builds a relative path, often with a query string, and calls the inherited Get, Post, Put or
 * Delete helpers with the expected response type, mostly a GenericModel envelope. It then either
 * unwraps the envelope's Data or reduces the call to a bool read from Error.IsValid. The class
 * keeps no state of its own: everything it receives goes to the base constructor, and the server
 * root comes from the GetCurrentServerUrl override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellalix.Models.Channels;
using Bellalix.Models.Channels.Social.SocialModel;
using System.Threading.Tasks;
using System.Threading;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.Channels.NewModels;
using Bellalix.Models.Server.TuneMojis;
using Bellalix.Utils;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.Tools;
using Bellalix.Services.Analytics;
using Bellalix.Utils.AppMessage;
using Ninject;

namespace Bellalix.ServerConnection.Managers
{
    public class ConnectionChannelsManager : ConnectionManagerBase, IConnectionChannelsManager
    {
        /// <summary>
        /// Only forwards its dependencies to ConnectionManagerBase; no extra setup happens here.
        /// </summary>
        public ConnectionChannelsManager(ITokenManager tokenManager, ILogService logService,
                                         INetworkChecker networkChecker, ILocalize localize,
                                         IAnalyticsManager analyticsManager,
                                         IUserDialogs userDialogs, IConsoleWriter consoleWriter)
            : base(tokenManager, logService, networkChecker, localize, analyticsManager, userDialogs, consoleWriter)
        {
        }

        public async Task<ChannelData> GetProfileChannel()
        {
            var request = await Get<GenericModel<ChannelData>>("channel/mainChannel");

            // Any non-empty error message throws away the whole response, so the caller gets the
            // Data of a freshly constructed envelope instead of whatever payload came back with
            // the error.
            if (!string.IsNullOrEmpty(request.Error?.ErrorMessage))
            {
                request = new GenericModel<ChannelData>();
            }

            return request.Data;
        }

        public async Task<IEnumerable<ChannelData>> GetMyChannels()
        {
            // Asks for a single page of at most 250 channels; channels beyond that are not
            // fetched.
            var request = await Get<GenericModel<List<ChannelData>>>("channel/User?itemsPerPage=250");

            return request?.Data;
        }

        public async Task<bool> AddSubscriptionSocialMedia(SocialNetworkTypes socialNetworkType)
        {
            // The enum is sent as its underlying int value, wrapped in a ValueModel body.
            ValueModel<int> parameters = new ValueModel<int>((int) socialNetworkType);

            var result = await Post<GenericModel<int>>("subscription/socialnetworks", parameters);

            // Success means a non-null response whose integer Data is not zero; a null response or
            // a zero result both give false.
            if (result != null && result.Data != 0)
            {
                return true;
            }

            return false;
        }

        public async Task<IEnumerable<ChannelData>> GetPublicChannels()
        {
            var request = await Get<GenericModel<List<ChannelData>>>("channel");

            return request?.Data;
        }

        public async Task<ChannelData> GetChannel(string id, CancellationToken cancellationToken)
        {
            var request = await Get<GenericModel<ChannelData>>($"channel/{id}", cancellationToken);

            return request?.Data;
        }

        public async Task<IEnumerable<ChannelData>> GetTopChannels(int quantity, Category category = null)
        {
            // A category only adds a category query parameter; without one, the same Top endpoint
            // is called with just the quantity in the path.
            if (category != null)
            {
                return (await Get<GenericModel<List<ChannelData>>>(
                            $"channel/Top/{quantity}?category={category.Id}"))
                    ?.Data;
            }

            return (await Get<GenericModel<List<ChannelData>>>($"channel/Top/{quantity}"))?.Data;
        }

        public async Task<bool> SubscribePremiumChannel(Channel channel, string numberPhone, PaymentMethods paymentMethod)
        {
            // The phone number and payment method go in the query string, and the request has no
            // body.
            var result = await Post<GenericModel<object>>(
                $"channel/{channel.Id}/subscribePremium?phoneNumber={numberPhone}&payMethod={paymentMethod.PaymentMethod}");
            // Returns true only when both the response and its Error object exist and IsValid is
            // true; a null at either level gives false.
            return result?.Error?.IsValid == true;
        }

        public async Task<Payment> SubscriptionPayment(Channel channel)
        {
            return await Get<Payment>($"channels/{channel.Id}/paymentMethod");
        }

        public async Task<IEnumerable<PackageChannel>> GetPackageChannels()
        {
            var result = await Get<GenericModel<List<PackageChannel>>>("Package");

            return result?.Data;
        }

        public async Task<bool> UnSubscribePremiumChannel(string id)
        {
            var result = await Post<GenericModel<object>>($"channel/{id}/unsubscribePremium");
            return result?.Error?.IsValid == true;
        }

        /// <summary>
        /// Both fields default to empty strings, so calling with no arguments still posts a body
        /// with those empty values.
        /// </summary>
        public async Task<bool> SendPromotionCode(string promotionCode = "", string country = "")
        {
            var request = new PromotionCodeModel() {PromotionCode = promotionCode, Country = country};
            var result = await Post<GenericModel<object>>("promotioncode/subscribe", request);

            return result?.Error?.IsValid == true;
        }

        public async Task<bool> UpdateChannel(ChannelData channel)
        {
            // The whole channel object is the PUT body, and the channel's Id picks the target
            // resource.
            var result = await Put<GenericModel<bool>>($"channel/{channel.Id}", channel);

            return result.Data;
        }

        public async Task<bool> RemoveChannelLocation(string channelId)
        {
            var result = await Post<GenericModel<bool>>($"channel/{channelId}/CleanLocation");

            return result.Data;
        }

        public async Task<int> CreateChannel(ChannelData channel)
        {
            // A new channel is posted to the collection root; the server's SaveModel carries the
            // assigned Id.
            var result = await Post<GenericModel<SaveModel>>("channel", channel);

            if (result.Data != null)
            {
                return result.Data.Id;
            }

            // -1 is the sentinel for "no id returned" when the envelope has no Data.
            return -1;
        }

        public async Task<bool> DeleteChannel(string id)
        {
            var result = await Delete<GenericModel<object>>($"channel/{id}");

            if (result != null && result.Data != null)
            {
                // Data is typed as object, so the payload is unboxed to bool here.
                return (bool) result.Data;
            }

            return false;
        }

        public async Task<bool> AddSubscriptions(string id)
        {
            // Subscribing and unsubscribing use the same path and differ only in the HTTP verb
            // (POST here, DELETE below).
            string request = $"channel/{id}/subscription";
            var result = await Post<GenericModel<object>>(request);

            return result.Error.IsValid;
        }

        public async Task<bool> RemoveSubscriptions(string id)
        {
            string request = $"channel/{id}/subscription";
            var result = await Delete<GenericModel<object>>(request);

            return result.Error.IsValid;
        }

        public async Task<bool> AddSocialNetworks(string channelId, IEnumerable<SocialNetwork> socialNetworks)
        {
            // A null list returns false without any request; an empty list is still posted.
            if (socialNetworks != null)
            {
                string request = $"channel/{channelId}/SocialNetwork";
                var result = await Post<GenericModel<bool>>(request, socialNetworks);
                return result.Data;
            }

            return false;
        }

        public async Task<Lyrics> GetLyrics(string id, CancellationToken cancellationToken)
        {
            var request = $"Music/Track/{id}/Lyric";
            var result = await Get<GenericModel<Lyrics>>(request, cancellationToken);

            return result.Data;
        }

        public async Task<IEnumerable<TuneMoji>> GetNewsTuneMojis()
        {
            string request = string.Empty;
            // The ServerApiEnd.XOX flag switches all three tunemoji lists to a category filter;
            // the value differs per list, and trending uses its own value (see below).
            if (ServerApiEnd.XOX)
            {
                request = "Tunemoji/New?filter.category=xox";
            }
            else
            {
                request = "Tunemoji/New";
            }

            return (await Get<GenericModel<List<TuneMoji>>>(request))?.Data;
        }

        public async Task<IEnumerable<TuneMoji>> GetPopularTuneMojis()
        {
            string request = string.Empty;
            if (ServerApiEnd.XOX)
            {
                request = "Tunemoji/Popular?filter.category=xox";
            }
            else
            {
                request = "Tunemoji/Popular";
            }

            return (await Get<GenericModel<List<TuneMoji>>>(request))?.Data;
        }

        public async Task<IEnumerable<TuneMoji>> GetTrendingTuneMojis()
        {
            string request = string.Empty;
            if (ServerApiEnd.XOX)
            {
                // Trending filters on a different category value than the New and Popular lists.
                request = "Tunemoji/Trending?filter.category=xox-local";
            }
            else
            {
                request = "Tunemoji/Trending";
            }

            return (await Get<GenericModel<List<TuneMoji>>>(request))?.Data;
        }

        public async Task<TuneMoji> GetTuneMoji(string id)
        {
            return (await Get<GenericModel<TuneMoji>>($"Tunemoji/{id}"))?.Data;
        }

        /// <summary>
        /// The bitrate defaults to "96" and is passed through unchecked as filter.bitrate; the
        /// untyped Data is cast to string.
        /// </summary>
        public async Task<string> GetTrackUrl(string id, string bitrate = "96")
        {
            string request = $"Music/Track/{id}/Url?filter.bitrate={bitrate}";

            return (string) (await Get<GenericModel<object>>(request))?.Data;
        }

        public async Task<string> GetRadioUrl(string id)
        {
            string request = $"Radio/{id}/Url";

            // Same pattern as GetTrackUrl: the payload arrives as object and is cast to string,
            // with null passed through when the response is null.
            return (string) (await Get<GenericModel<object>>(request))?.Data;
        }

        public async Task<string> GetPodcastUrl(string id)
        {
            string request = $"Podcast/Episode/{id}/Url";

            return (string) (await Get<GenericModel<object>>(request))?.Data;
        }

        /// <summary>
        /// Unlike the streaming URL getters, this uses POST with a caller-supplied body and returns
        /// a typed OfflineTrack.
        /// </summary>
        public async Task<OfflineTrack> GetOfflineUrl(string id, object parameters)
        {
            string request = $"Music/Track/{id}/OfflineUrl";

            return (await Post<GenericModel<OfflineTrack>>(request, parameters))?.Data;
        }

        public async Task<IEnumerable<ChannelData>> GetMagazines()
        {
            var request = await Get<GenericModel<List<ChannelData>>>("channel/magazine");

            return request?.Data;
        }

        public async Task<bool> IsChannelNameAvailable(string text)
        {
            // The candidate name is placed directly into the path, and the server's bool answer is
            // returned as is.
            var request = await Get<GenericModel<bool>>($"channel/{text}/available");
            return request.Data;
        }

        public async Task<CategoriesData> GetCategories()
        {
            return await Get<CategoriesData>("categories");
        }

        public async Task<bool> OrderChannels(IEnumerable<string> idsOrdered)
        {
            // The ids are materialised into a list in the order given, and that order is what the
            // server receives.
            var request = new OrderChannelsModel<List<string>>(idsOrdered.ToList());

            var result = await Post<GenericModel<object>>("channel/subscriptions", request);

            return result.Error.IsValid;
        }

        public async Task<IEnumerable<DropElement>> GetNearbyDrops(double longitude, double latitude, int distance,
                                                                   CancellationToken cancellationToken,
                                                                   int quantity = 100)
        {
            // Coordinates are not in the query string; latitude and longitude go to the Get
            // overload as separate arguments, in that order, though this method takes longitude
            // first.
            var request =
                await
                Get<GenericModel<List<DropElement>>>(
                    $"drop?distance={distance}&maxitems={quantity}", latitude, longitude, null, cancellationToken);

            return request?.Data;
        }

        /// <summary>
        /// The Get call is not awaited, so Viewed returns immediately and the caller never sees the
        /// response or any failure.
        /// </summary>
        public void Viewed(string id)
        {
            Get<GenericModel<object>>($"channel/{id}/viewed");
        }

        #region Social

        public async Task<IEnumerable<PostModel>> GetChannelsContent(int[] id, DateTime? startDate, DateTime? endDate,
                                                                     int quantity, CancellationToken cancellationToken)
        {
            var channels = string.Empty;
            // Builds a repeated channel filter: the first id opens the query with "?" and each
            // later one appends with "&". For ids {3, 7} the result is
            // "?filter.channel=3&filter.channel=7".
            foreach (var idCanal in id)
            {
                if (channels == string.Empty)
                {
                    channels = $"?filter.channel={idCanal}";
                }
                else
                {
                    channels += $"&filter.channel={idCanal}";
                }
            }

            var request =
                await
                Get<GenericModel<List<PostModel>>>(
                    $"channel/timeline/{channels}&filter.since={startDate?.ToString("o")}&filter.until={endDate?.ToString("o")}&filter.itemsperpage={quantity}",
                    cancellationToken);

            return request.Data;
        }

        #endregion

        /// <summary>
        /// Override hook of ConnectionManagerBase that supplies this manager's server root, taken
        /// from ServerApiEnd.Channels().
        /// </summary>
        protected override string GetCurrentServerUrl()
        {
            return ServerApiEnd.Channels();
        }
    }
}
