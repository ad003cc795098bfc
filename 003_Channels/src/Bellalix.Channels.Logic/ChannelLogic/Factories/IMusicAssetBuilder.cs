/*
 * Contract that fills an existing asset from a ChannelContent in place instead of returning a new
 * one.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;

namespace Bellalix.Channels.Logic.ChannelLogic.Factories
{
    public interface IMusicAssetBuilder
    {
        void Create(ChannelContent channelContent, AssetBase asset);
    }
}
