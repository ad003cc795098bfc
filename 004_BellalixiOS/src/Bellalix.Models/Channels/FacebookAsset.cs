/*
 * Buzz asset for Facebook posts that adds a flag for whether comments are allowed and a video id.
 */
namespace Bellalix.Models.Channels
{
    public class FacebookAsset : BuzzAsset
    {
        public FacebookAsset()
        {
            BuzzType = BuzzTypes.Facebook;
        }

        public bool CanComment { get; set; }

        public string VideoId { get; set; }
    }
}
