/*
 * Multinetwork asset that only sets its Type to Podcast in the constructor.
 */
namespace Bellalix.Models.Channels
{
    public class PodcastAsset : MultinetworkAsset
    {
        public PodcastAsset()
        {
            Type = AssetType.Podcast;
        }
    }
}
