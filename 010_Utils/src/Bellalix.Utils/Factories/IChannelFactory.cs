/*
 * Converts both ways between the server's ChannelData and the app's Channel model.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;

namespace Bellalix.Utils.Factories
{
    public interface IChannelFactory
    {
        Channel Create(ChannelData channelData);
        ChannelData Create(Channel channel);
    }
}
