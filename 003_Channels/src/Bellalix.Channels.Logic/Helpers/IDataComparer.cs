/*
 * Contract that reports whether a new set of assets holds data not found in an old set.
 */
using Bellalix.Models.Channels;
using System.Collections.Generic;

namespace Bellalix.Channels.Logic.Helpers
{
    public interface IDataComparer
    {
        bool CheckForNewData(IEnumerable<AssetBase> oldAssets, IEnumerable<AssetBase> newAssets);
    }
}
