/*
 * Contract that turns one server ChannelContent into an AssetBase; the premium and subscription
 * flags both default to false.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;

namespace Bellalix.Channels.Logic.ChannelLogic.Factories
{
    public interface IMivalorAssetBuilder
    {
        AssetBase CreateAsset(ChannelContent content, bool isPremium = false, bool isSubscribed = false);
    }
}
