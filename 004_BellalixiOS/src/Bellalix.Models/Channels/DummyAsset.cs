/*
 * Asset with no data of its own; its only effect is setting Type to AssetType.Dummy.
 */
namespace Bellalix.Models.Channels
{
    public class DummyAsset : AssetBase
    {
        public DummyAsset()
        {
            Type = AssetType.Dummy;        
        }
    }
}
