/*
 * Sends the order of a channel sequence to the server as a list of their ids, in the sequence's
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using Bellalix.Models.Channels;
using Bellalix.ServerConnection.Managers;

namespace Mivalor.Logic.DataLogic.ChannelLogic
{
    public class ChannelsOrdering : IChannelsOrdering
    {
        private readonly IConnectionChannelsManager channelsManager;

        public ChannelsOrdering(IConnectionChannelsManager channelsManager)
        {
            this.channelsManager = channelsManager;
        }

        public void Order(IEnumerable<Channel> channels)
        {
            // For channels A, B, C in that order, the manager receives the list ["A", "B", "C"].
            IList<string> channelIds = channels.Select(c => c.Id).ToList();
            channelsManager.OrderChannels(channelIds);
        }
    }
}
