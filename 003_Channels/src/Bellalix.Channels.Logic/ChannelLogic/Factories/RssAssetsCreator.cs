/*
 * Flattens RSS channels into RssAsset entries appended to the caller's list, one per item, and
 * copies the channel's title, link and description onto each entry. The elements argument is cast
 * with as to List<RSSChannel>, and an empty list adds nothing.
 */
using System.Collections.Generic;
using Bellalix.Models.Channels;
using Bellalix.Models.Services;

namespace Bellalix.Channels.Logic.ChannelLogic.Factories
{
    public class RssAssetsCreator : IAssetsCreator
    {
        public void Create(IList<AssetBase> assets, object elements)
        {
            var channelsContent = elements as List<RSSChannel>;

            if (channelsContent.Count != 0)
            {
                foreach (var channel in channelsContent)
                {
                    foreach (var item in channel.item)
                    {
                        // The item link is used as both Id and ItemUrl, pubDate fills Time and
                        // StartTime, and the guid goes into Content.
                        RssAsset rssAsset = new RssAsset()
                        {
                            Content = item.guid,
                            ChannelTitle = channel.title,
                            ChannelUrl = channel.link,
                            ChannelDescription = channel.description,
                            ItemTitle = item.title,
                            ItemUrl = item.link,
                            Time = item.pubDate,
                            StartTime = item.pubDate,
                            ItemDescription = item.description,
                            Id = item.link
                        };

                        assets.Add(rssAsset);
                    }
                }
            }
        }
    }
}
