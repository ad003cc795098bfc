/*
 * Wraps each story, a ChannelData, in a MultinetworkAsset of type GroupStory and appends it to the
 * caller's list. The story's own content items become child assets through the injected
 * IMivalorAssetBuilder. A story with null Content is still added, with no children, and input that
 * is not a sequence of ChannelData adds nothing.
 */
using System.Collections.Generic;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;

namespace Bellalix.Channels.Logic.ChannelLogic.Factories
{
    public class StoriesAssetsCreator : IAssetsCreator
    {
        private readonly IMivalorAssetBuilder mivalorAssetBuilder;

        public StoriesAssetsCreator(IMivalorAssetBuilder mivalorAssetBuilder)
        {
            this.mivalorAssetBuilder = mivalorAssetBuilder;
        }

        public void Create(IList<AssetBase> assets, object elements)
        {
            var stories = elements as IEnumerable<ChannelData>;

            if (stories == null)
            {
                return;
            }

            foreach (var story in stories)
            {
                // Updated serves as both Time and StartTime, so it decides where the story sorts
                // in the combined feed.
                var storyAsset = new MultinetworkAsset
                {
                    Id = story.Id.ToString(),
                    Title = story.Name,
                    Content = story.Description,
                    Time = story.Updated,
                    StartTime = story.Updated,
                    IsEditable = story.IsEditable,
                    MultinetworkType = MultinetworkType.GroupStory
                };

                if (story.Content != null)
                {
                    foreach (var channelContent in story.Content)
                    {
                        storyAsset.Assets.Add(this.mivalorAssetBuilder.CreateAsset(channelContent));
                    }
                }

                assets.Add(storyAsset);
            }
        }
    }
}
