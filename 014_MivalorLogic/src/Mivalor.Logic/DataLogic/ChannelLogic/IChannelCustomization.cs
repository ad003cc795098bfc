/*
 * Contract for creating channels and stories and attaching social networks to a channel. Both
 * creation calls resolve to an int, and AddSocialNetworks resolves to a bool.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mivalor.Logic.DataLogic.ChannelLogic
{
    public interface IChannelCustomization
    {
        Task<int> CreateChannel(Channel channel);

        Task<int> CreateStory(Channel story, string channelId);

        Task<bool> AddSocialNetworks(Channel channel, IEnumerable<SocialNetwork> socialNetworks);
    }
}
