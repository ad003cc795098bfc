/*
 * Builds one VideoAsset per YouTube item that carries a video id and appends it to the given list;
 * items without one add nothing. Title, description, time and channel come from the snippet, and
 * the best available thumbnail becomes its image.
 */
using System.Collections.Generic;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.SocialMedia.Youtube;

namespace Bellalix.Channels.Logic.ChannelLogic.Factories
{
    public class YoutubeVideosFactory : IYoutubeVideosFactory
    {
        /// <summary>
        /// {0} is replaced with the video id to form the watch page URL.
        /// </summary>
        private const string VideoUrl = "https://www.youtube.com/watch?v={0}";

        public void Create(Item channelEvent, IList<AssetBase> assets)
        {
            var videoId = channelEvent.Id?.VideoId;
            if (string.IsNullOrEmpty(videoId))
            {
                return;
            }

            var snippet = channelEvent.Snippet;
            // PublishedAt is converted to UTC; with no snippet the time is default(DateTime),
            // which sorts first in the feed.
            var published = snippet?.PublishedAt.ToUniversalTime() ?? default(System.DateTime);
            var videoAsset = new VideoAsset
            {
                Id = videoId,
                Url = string.Format(VideoUrl, videoId),
                VideoType = VideoTypes.Youtube,
                Title = snippet?.Title,
                Content = snippet?.Description ?? string.Empty,
                Time = published,
                StartTime = published,
                User = new User { Id = snippet?.ChannelId, Name = snippet?.ChannelTitle },
                HasMediaContent = true,
                MediaType = MediaType.Video
            };

            // Thumbnails are tried from High down to Default, and the first non-null URL wins;
            // with none, the asset has no image.
            var thumbnail = snippet?.thumbnails?.High?.Url ?? snippet?.thumbnails?.Medium?.Url ?? snippet?.thumbnails?.Default?.Url;
            if (thumbnail != null)
            {
                videoAsset.Images.Add(new PostImage { Url = thumbnail });
            }

            assets.Add(videoAsset);
        }
    }
}
