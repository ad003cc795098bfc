/*
 * Asset typed as Rss that holds the feed-level title, description and address alongside those of a
 * single item from the feed.
 */
namespace Bellalix.Models.Channels
{
    public class RssAsset : AssetBase
    {
        public RssAsset()
        {
            Type = AssetType.Rss;
        }

        public string ChannelTitle { get; set; }

        public string ChannelDescription { get; set; }

        public string ChannelUrl { get; set; }

        public string ItemTitle { get; set; }

        public string ItemDescription { get; set; }

        public string ItemUrl { get; set; }
    }
}
