/*
 * Contract that converts one RawSocialData object into a list of AssetBase objects.
 */
using System.Collections.Generic;
using Bellalix.Models.Channels;

namespace Bellalix.Channels.Logic.ChannelLogic.Factories
{
    public interface ISocialAssetsFactory
    {
        IList<AssetBase> Create(RawSocialData rawSocialData);
    }
}
