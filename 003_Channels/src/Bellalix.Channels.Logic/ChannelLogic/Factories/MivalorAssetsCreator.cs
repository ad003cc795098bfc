/*
 * Turns server channel content into assets by handing each item to the injected
 * IMivalorAssetBuilder. The list overload appends one asset per ChannelContent and ignores input
 * of any other type. The single-item overload passes the premium and subscribed flags through, and
 * the sequence overload builds a new list with both flags false.
 */
using System.Collections.Generic;
using System.Linq;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;

namespace Bellalix.Channels.Logic.ChannelLogic.Factories
{
    public class MivalorAssetsCreator : IMivalorAssetCreator
    {
        private readonly IMivalorAssetBuilder mivalorAssetBuilder;

        public MivalorAssetsCreator(IMivalorAssetBuilder mivalorAssetBuilder)
        {
            this.mivalorAssetBuilder = mivalorAssetBuilder;
        }

        public void Create(IList<AssetBase> assets, object elements, bool isPremium = false, bool isSubscribed = false)
        {
            var channelContents = elements as IEnumerable<ChannelContent>;

            if (channelContents != null)
            {
                foreach (var channelContent in channelContents)
                {
                    assets.Add(this.Create(channelContent, isPremium, isSubscribed));
                }
            }
        }

        public AssetBase Create(ChannelContent channelContent, bool isPremium = false, bool isSubscribed = false)
        {
            return this.mivalorAssetBuilder.CreateAsset(channelContent, isPremium, isSubscribed);
        }

        public IEnumerable<AssetBase> Create(IEnumerable<ChannelContent> content)
        {
            // ToList runs the conversion once, now, instead of again on each enumeration.
            return content.Select(channelContent => this.Create(channelContent)).ToList();
        }
    }
}
