/*
 * Contract that maps a sequence of Channel objects to a sequence of ChannelSimplified objects.
 */
using Bellalix.Models.Channels;
using System.Collections.Generic;

namespace Bellalix.Channels.Logic.Cache.Model
{
    public interface IChannelSimplifiedFactory
    {
        IEnumerable<ChannelSimplified> Create(IEnumerable<Channel> channels);
    }
}
