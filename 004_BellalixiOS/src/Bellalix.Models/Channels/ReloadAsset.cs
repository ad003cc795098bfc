/*
 * Asset with no data of its own beyond the Reload asset type.
 */
namespace Bellalix.Models.Channels
{
    public class ReloadAsset : AssetBase
    {
        public ReloadAsset()
        {
            Type = AssetType.Reload;
        }
    }
}
