/*
 * Converts channels both ways between the server's ChannelData and the app's Channel model. Colors
 * cross as a hex value on the server side and a color name on the app side, and IParseXmlColor
 * translates them using its loaded color list. Social networks are copied across in both
 * directions. Some values only flow from server to app, such as the subscription flags, follower
 * and new-content counts, owner and date.
 */
using System.Linq;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Utils.Tools;
using XLabs.Ioc;

namespace Bellalix.Utils.Factories
{
    public class ChannelFactory : IChannelFactory
    {
        private readonly IParseXmlColor parseXmlColor;

        /// <summary>
        /// The color parser is fetched from the XLabs resolver rather than passed in, so the
        /// resolver has to be configured before this factory is constructed.
        /// </summary>
        public ChannelFactory()
        {
            parseXmlColor = Resolver.Resolve<IParseXmlColor>();
        }

        public Channel Create(ChannelData channelData)
        {
            // SubscriptionType maps to three flags: Owned sets both IsMyChannel and
            // IsProfileChannel, Subscribed sets only IsMyChannel, and Following sets only
            // IsFollowing. A hex with no match in the color list becomes the first color's name,
            // or "no_color" if no list is loaded.
            var channel = new Channel()
            {
                Id = channelData.Id.ToString(),
                Name = channelData.Name,
                Description = channelData.Description,
                ImageUrl = channelData.ImageUrl,
                IsMyChannel = channelData.SubscriptionType == SubscriptionType.Subscribed || channelData.SubscriptionType == SubscriptionType.Owned,
                IsProfileChannel = channelData.SubscriptionType == SubscriptionType.Owned,
                IsFollowing = channelData.SubscriptionType == SubscriptionType.Following,
                Color = parseXmlColor.ColorNameFromHex(channelData.BackgroundColor),
                BackgroundImage = channelData.BackgroundImageUrl,
                Order = channelData.Order,
                IsEditable = channelData.IsEditable,
                Longitude = channelData.Longitude,
                Latitude = channelData.Latitude,
                Altitude = channelData.Altitude,
                ReadAccess = channelData.ReadAccess,
                WriteAcces = channelData.WriteAccess,
                IsMagazine = channelData.Magazine,
                Type = channelData.Type,
                PackagesIDs = channelData.Packages,
                NewContentNumber = channelData.NewContentItems,
                FollowersNumber = channelData.Followers,
                Date = channelData.Updated
            };

            // OwnerName is left unset when the server sends no user.
            if (channelData.User != null)
            {
                channel.OwnerName = channelData.User.Name;
            }

            // Runs after the initializer, so the networks are appended to the collection the new
            // Channel already holds.
            AddSocialNetworks(channelData, channel);

            return channel;
        }

        /// <summary>
        /// Builds the payload for the server. IsProfileChannel becomes MainChannel, and the color
        /// name is looked up to its hex (an unknown name gives the first entry's hex). User is
        /// always created, carrying only the owner name. SocialNetworks is copied into a new list.
        /// </summary>
        public ChannelData Create(Channel channel)
        {
            var channelData = new ChannelData()
            {
                Name = channel.Name,
                Description = channel.Description,
                ImageUrl = channel.ImageUrl,
                MainChannel = channel.IsProfileChannel,
                BackgroundColor = parseXmlColor.ColorHexToName(channel.Color),
                User = new UserData()
                {
                    Name = channel.OwnerName
                },

                BackgroundImageUrl = channel.BackgroundImage,
                Order = channel.Order,
                WriteAccess = channel.WriteAcces,
                ReadAccess = channel.ReadAccess,
                Longitude = channel.Longitude,
                Latitude = channel.Latitude,
                Altitude = channel.Altitude,
                Magazine = channel.IsMagazine,
                IsEditable = channel.IsEditable,
                Type = channel.Type,
                Packages = channel.PackagesIDs,
                SocialNetworks = channel.SocialNetworks.ToList()
            };

            // A null Id leaves the payload's Id at its default. Any other Id must be an integer
            // string, or int.Parse throws.
            if (channel.Id != null)
            {
                channelData.Id = int.Parse(channel.Id);
            }

            return channelData;
        }

        /// <summary>
        /// A null list from the server adds nothing. Otherwise each entry is appended in order.
        /// </summary>
        private void AddSocialNetworks(ChannelData channelData, Channel channel)
        {
            if (channelData.SocialNetworks != null)
            {
                foreach (var socialNetwork in channelData.SocialNetworks)
                {
                    channel.SocialNetworks.Add(socialNetwork);
                }
            }
        }
    }
}
