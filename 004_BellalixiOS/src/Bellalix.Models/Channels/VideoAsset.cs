/*
 * Asset typed as Video, holding its address and a video type value.
 */
namespace Bellalix.Models.Channels
{
    public class VideoAsset : AssetBase
    {
        public VideoAsset()
        {
            Type = AssetType.Video;
        }

        public string Url { get; set; }

        public VideoTypes VideoType { get; set; }
    }
}
