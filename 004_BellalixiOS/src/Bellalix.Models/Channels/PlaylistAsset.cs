/*
 * Multinetwork asset whose constructor fixes Type to Playlist; adds a numeric playlist id.
 */
namespace Bellalix.Models.Channels
{
    public class PlaylistAsset : MultinetworkAsset
    {
        public PlaylistAsset()
        {
            Type = AssetType.Playlist;
        }

        public int PlaylistId { get; set; }
    }
}
