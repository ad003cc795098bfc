/*
 * Contract with a single Order method that takes a sequence of channels and returns nothing.
 */
using Bellalix.Models.Channels;
using System.Collections.Generic;

namespace Mivalor.Logic.DataLogic.ChannelLogic
{
    public interface IChannelsOrdering
    {
        void Order(IEnumerable<Channel> channels);
    }
}
