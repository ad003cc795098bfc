/*
 * Collects assets from every content source into one list sorted by time. Each injected creator
 * appends into the same shared list in a fixed order, and the result is then ordered by Time.
 */
using System.Collections.Generic;
using System.Linq;
using Bellalix.Models.Channels;

namespace Bellalix.Channels.Logic.ChannelLogic.Factories
{
    public class SocialAssetsFactory : ISocialAssetsFactory
    {
        private readonly IAssetsCreator twitterAssetsCreator;
        private readonly IAssetsCreator facebookAssetsCreator;
        private readonly IAssetsCreator instagramAssetsCreator;
        private readonly IAssetsCreator youtubeAssetCreator;
        private readonly IAssetsCreator storiesAssetCreator;
        private readonly IAssetsCreator rssAssetCreator;
        private readonly IMivalorAssetCreator mivalorAssetCreator;

        public SocialAssetsFactory(IAssetsCreator twitterAssetsCreator, IAssetsCreator facebookAssetsCreator, IAssetsCreator instagramAssetsCreator,
            IAssetsCreator youtubeAssetCreator, IAssetsCreator storiesAssetCreator, IAssetsCreator rssAssetCreator, IMivalorAssetCreator mivalorAssetCreator)
        {
            this.twitterAssetsCreator = twitterAssetsCreator;
            this.facebookAssetsCreator = facebookAssetsCreator;
            this.instagramAssetsCreator = instagramAssetsCreator;
            this.youtubeAssetCreator = youtubeAssetCreator;
            this.storiesAssetCreator = storiesAssetCreator;
            this.rssAssetCreator = rssAssetCreator;
            this.mivalorAssetCreator = mivalorAssetCreator;
        }

        // Returns the assets of every source, the oldest first.
        public IList<AssetBase> Create(RawSocialData rawSocialData)
        {
            IList<AssetBase> assets = new List<AssetBase>();

            // isPremium is passed as the inverse of IsSubscribed, so content is flagged premium
            // exactly when the user is not subscribed.
            this.mivalorAssetCreator.Create(assets, rawSocialData.MivalorContent, !rawSocialData.IsSubscribed, rawSocialData.IsSubscribed);
            this.storiesAssetCreator.Create(assets, rawSocialData.Stories);
            this.facebookAssetsCreator.Create(assets, rawSocialData.FacebookPages);
            this.twitterAssetsCreator.Create(assets, rawSocialData.Tweets);
            this.instagramAssetsCreator.Create(assets, rawSocialData.InstagramProfiles);
            this.youtubeAssetCreator.Create(assets, rawSocialData.YoutubeVideos);
            // The RSS data is materialised with ToList before the call, so rssChannel must not be
            // null here.
            this.rssAssetCreator.Create(assets, rawSocialData.rssChannel.ToList());

            // OrderBy is stable, so assets with equal Time keep the append order above; an
            // unparsed Facebook time (MinValue) sorts to the very start.
            return assets.OrderBy(asset => asset.Time).ToList();
        }
    }
}
