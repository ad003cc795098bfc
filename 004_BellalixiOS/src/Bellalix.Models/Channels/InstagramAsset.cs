/*
 * Instagram buzz asset; each new instance starts flagged as having media content.
 */
namespace Bellalix.Models.Channels
{
    public class InstagramAsset : BuzzAsset
    {
        public InstagramAsset()
        {
            BuzzType = BuzzTypes.Instagram;
            HasMediaContent = true;
        }
    }
}
