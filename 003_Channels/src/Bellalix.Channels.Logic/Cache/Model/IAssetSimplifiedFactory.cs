/*
 * Contract that maps a sequence of AssetBase objects to a sequence of AssetSimplified objects.
 */
using Bellalix.Models.Channels;
using System.Collections.Generic;

namespace Bellalix.Channels.Logic.Cache.Model
{
    public interface IAssetSimplifiedFactory
    {
        IEnumerable<AssetSimplified> Create(IEnumerable<AssetBase> assets);
    }
}
