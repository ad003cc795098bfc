/*
 * Contract with three Create overloads: one fills a list from an untyped elements object, one
 * builds a single asset from a ChannelContent, and one maps a sequence of contents to assets. The
 * premium and subscription flags default to false.
 */
using System.Collections.Generic;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;

namespace Bellalix.Channels.Logic.ChannelLogic.Factories
{
    public interface IMivalorAssetCreator
    {
        void Create(IList<AssetBase> assets, object elements, bool isPremium = false, bool isSubscribed = false);

        AssetBase Create(ChannelContent channelContent, bool isPremium = false, bool isSubscribed = false);

        IEnumerable<AssetBase> Create(IEnumerable<ChannelContent> content);
    }
}
