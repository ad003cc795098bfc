/*
 * Turns YouTube channel results into video assets appended to the caller's list. The injected
 * IYoutubeVideosFactory builds each item, and then the channel's follower count is stamped on the
 * assets just added. Input of another type adds nothing, and channels with null Items are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.SocialMedia.Youtube;

namespace Bellalix.Channels.Logic.ChannelLogic.Factories
{
    public class YoutubeAssetsCreator : IAssetsCreator
    {
        private readonly IYoutubeVideosFactory youtubeVideosFactory;

        public YoutubeAssetsCreator(IYoutubeVideosFactory youtubeVideosFactory)
        {
            this.youtubeVideosFactory = youtubeVideosFactory;
        }

        public void Create(IList<AssetBase> assets, object elements)
        {
            var youtubeChannels = elements as IEnumerable<Youtube>;

            if (youtubeChannels == null)
            {
                return;
            }

            foreach (var youtube in youtubeChannels)
            {
                if (youtube.Items == null)
                {
                    continue;
                }

                // Remembering the count first lets Skip(first) reach only this channel's new
                // assets, since the factory may add none for an item; e.g. 5 assets before and 3
                // added gives Skip(5) over just those 3.
                var first = assets.Count;
                foreach (var item in youtube.Items)
                {
                    this.youtubeVideosFactory.Create(item, assets);
                }
                foreach (var asset in assets.Skip(first))
                {
                    asset.NumberFollowers = youtube.NumberOfFollowers;
                }
            }
        }
    }
}
