/*
 * Converts both ways between the server's ChannelData and the app's Story model.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;

namespace Bellalix.Utils.Factories
{
    public interface IStoryFactory
    {
        Story Create(ChannelData channelData);
        ChannelData Create(Story story);
    }
}
