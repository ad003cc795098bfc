/*
 * Calls the YouTube Data API v3 through SocialRequest, using the token of the identity last passed
 * to SetCurrentAccount, or no token if there is none. GetVideos does not return its listing; it
 * reports it through the OnVideosRetrieved event, together with the channel's subscriber count.
 * Search, rating, likes and own-channel lookups return their results directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Models.Server.SocialMedia.Youtube;
using Bellalix.Models.Server.Users;
using Bellalix.ServerConnection.Managers;

namespace Bellalix.ServerConnection.YoutubeConnection
{
    public class YoutubeManager : IYoutubeManager
    {
        private Identity identity;

        public event EventHandler<Youtube> OnVideosRetrieved;

        public void SetCurrentAccount(Identity identity)
        {
            this.identity = identity;
        }

        public Task GetVideos(string accountId, CancellationToken cancellationToken)
        {
            // Defaults to the twenty latest videos published before now.
            return GetVideos(accountId, DateTime.UtcNow, 20, cancellationToken);
        }

        public async Task GetVideos(string accountId, DateTime date, int quantity, CancellationToken cancellationToken)
        {
            // publishedBefore is written in UTC as an ISO-8601 timestamp with seconds precision,
            // ending in Z.
            var query = $"part=snippet&type=video&order=date&channelId={Uri.EscapeDataString(accountId)}&publishedBefore={date.ToUniversalTime():yyyy-MM-ddTHH:mm:ssZ}&maxResults={quantity}";
            // The statistics request starts before the search and is awaited only afterwards, so
            // the two run at once. Its result is used only when the search returned something.
            var statistics = SocialRequest.Get<YoutubeStats>(ApiUrl("channels", "part=statistics&id=" + Uri.EscapeDataString(accountId)), cancellationToken, identity?.Token);
            var videos = await SocialRequest.Get<Youtube>(ApiUrl("search", query), cancellationToken, identity?.Token);
            if (videos != null)
            {
                videos.NumberOfFollowers = (await statistics)?.items?.FirstOrDefault()?.Statistics?.SubscriberCount;
            }
            // Raised even when the search failed and videos is null, so handlers have to accept
            // null.
            OnVideosRetrieved?.Invoke(this, videos);
        }

        public Task<Youtube> Search(string stringToSearch, CancellationToken cancellationToken, YoutubeSearchType type = YoutubeSearchType.None)
        {
            var query = $"part=snippet&maxResults=20&q={Uri.EscapeDataString(stringToSearch)}";
            if (type != YoutubeSearchType.None)
            {
                // The type value is the enum member's name in lower case; None leaves the filter
                // out.
                query += "&type=" + type.ToString().ToLowerInvariant();
            }

            return SocialRequest.Get<Youtube>(ApiUrl("search", query), cancellationToken, identity?.Token);
        }

        public async Task<bool> LikePost(string videoId, YoutubeLikeType youtubeLike, CancellationToken cancellationToken)
        {
            var query = $"id={Uri.EscapeDataString(videoId)}&rating={youtubeLike.ToString().ToLowerInvariant()}";
            // Success means SocialRequest.Send returned a non-null result.
            return await SocialRequest.Send(HttpMethod.Post, ApiUrl("videos/rate", query), identity?.Token, cancellationToken) != null;
        }

        public Task<YoutubeLikes> GetLikes(List<string> videoIds, CancellationToken cancellationToken)
        {
            // The video ids are joined with commas into one request; an empty list sends an empty
            // id.
            return SocialRequest.Get<YoutubeLikes>(ApiUrl("videos/getRating", "id=" + string.Join(",", videoIds)), cancellationToken, identity?.Token);
        }

        public Task<YoutubeInfo> GetMyData(CancellationToken cancellationToken)
        {
            return SocialRequest.Get<YoutubeInfo>(ApiUrl("channels", "part=snippet&mine=true"), cancellationToken, identity?.Token);
        }

        private static string ApiUrl(string path, string query)
        {
            return ServerApiEnd.Social("youtube", "https://www.googleapis.com/") + "youtube/v3/" + path + "?" + query;
        }
    }
}
