/*
 * Asset that groups other assets in its own list, starting empty, with the Multinetwork type, an
 * editable flag and a MultinetworkType.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Channels
{
    public class MultinetworkAsset : AssetBase
    {
        public MultinetworkAsset()
        {
            Assets = new List<AssetBase>();
            Type = AssetType.Multinetwork;
        }

        public bool IsEditable { get; set; }

        public IList<AssetBase> Assets { get; set; }

        public MultinetworkType MultinetworkType { get; set; }
    }
}
