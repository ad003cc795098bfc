/*
 * Twitter buzz asset with retweet count, state and id, mentioned users and a map of image sizes
 * keyed by string.
 */
using System.Collections.Generic;
using Bellalix.Models.Server.SocialMedia.Twitter;

namespace Bellalix.Models.Channels
{
    public class TwitterAsset : BuzzAsset
    {
        public TwitterAsset()
        {
            this.BuzzType = BuzzTypes.Twitter;

            // ImagesSizes is created here and cannot be replaced from outside, whereas
            // UsersMentioned stays null until someone assigns it.
            ImagesSizes = new Dictionary<string, Server.SocialMedia.Twitter.Size>();
        }

        public string UserDirection { get; set; }

        public int ReTweetCount { get; set; }

        public bool ReTweeted { get; set; }

        public IList<string> UsersMentioned { get; set; }

        public ulong RetweetId { get; set; }

        public IDictionary<string, Server.SocialMedia.Twitter.Size> ImagesSizes { get; private set; }
    }
}
