/*
 * Turns a server PodcastAsset into a Podcast model. Child assets become episodes and PostImages
 * become AudioImageUrl entries. The podcast's own Id has to parse, while episodes with bad ids are
 * skipped without an error.
 */
using System.Collections.Generic;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.AudioAsset;
using Bellalix.Models.Server.AudioAsset.Podcast;

namespace Bellalix.Utils.Factories.Music
{
    public class PodcastCreator : IPodcastCreator
    {
        /// <summary>
        /// The podcast Id goes through long.Parse, which throws on non-numeric text, unlike the
        /// TryParse used for episodes.
        /// </summary>
        public Podcast Create(AssetBase assetBase)
        {
            var podcastAsset = assetBase as PodcastAsset;

            var podcast = new Podcast
            {
                id = long.Parse(podcastAsset.Id),
                Episodes = CreateEpisodes(podcastAsset, podcastAsset.Images),
                name = podcastAsset.Title,
                imagesUrl = CreateImages(podcastAsset.Images)
            };

            return podcast;
        }

        /// <summary>
        /// Returns an empty list when there are no child assets. Otherwise it keeps only children
        /// whose Id parses as a long. Example: children with ids "12" and "abc" yield a single
        /// episode with id 12.
        /// </summary>
        private IList<PodcastEpisode> CreateEpisodes(PodcastAsset podcastAsset, IList<PostImage> images)
        {
            IList<PodcastEpisode> episodes = new List<PodcastEpisode>();

            if (podcastAsset.Assets == null)
            {
                return episodes;
            }

            foreach (var asset in podcastAsset.Assets)
            {
                long episodeId = 0;
                if (long.TryParse(asset.Id, out episodeId))
                {
                    var episode = new PodcastEpisode
                    {
                        id = episodeId,
                        name = asset.Content,
                        imagesUrl = CreateImages(asset.Images),
                        Time = asset.Time
                    };
                    episodes.Add(episode);
                }
            }

            return episodes;

        }

        /// <summary>
        /// Copies each image's Url and uses its Width as the size, keeping the order. A null image
        /// list throws.
        /// </summary>
        private IList<AudioImageUrl> CreateImages(IList<PostImage> images)
        {
            IList<AudioImageUrl> urls = new List<AudioImageUrl>();

            foreach (var image in images)
            {
                var imageUrl = new AudioImageUrl
                {
                    imageUrl = image.Url,
                    size = image.Width
                };

                urls.Add(imageUrl);
            }

            return urls;
        }
    }
}
