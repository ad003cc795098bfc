/*
 * Instagram API client on SocialManagerBase. ApiUrl builds a v1 address carrying the static
 * identity's token, and reads go through SocialRequest. GetUserFollowers stores its pending
 * request per account. GetUserMedia later awaits that stored task to fill NumberOfFollowers, so
 * GetUserFollowers must run first for an account. Without it, the count is left as deserialized.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.SocialMedia.Instagram;
using Bellalix.Models.Server.Users;
using Bellalix.ServerConnection.InstagramConnection;
using Bellalix.ServerConnection.Operations;
using Bellalix.Services.Analytics;
using Bellalix.Utils.LogServices;

namespace Bellalix.ServerConnection.Managers.SocialMedia
{
    public abstract class InstagramManager : SocialManagerBase<InstagramProfile>, IInstagramManager
    {
        private static Identity identity;
        /// <summary>
        /// Pending follower requests keyed by account name. A later call for the same account
        /// replaces the stored task; this class never removes entries.
        /// </summary>
        private readonly ConcurrentDictionary<string, Task<InstagramFollowers>> followers = new ConcurrentDictionary<string, Task<InstagramFollowers>>();

        protected InstagramManager(ILogService logService, ISocialLogin socialLogin, IAnalyticsManager analyticsManager)
            : base(logService, socialLogin, analyticsManager)
        {
        }

        protected override Identity Identity
        {
            get { return identity; }
            set { identity = value; }
        }

        public Task<InstagramUserData> GetUserData()
        {
            return SocialRequest.Get<InstagramUserData>(ApiUrl("users/self/"), CancellationToken.None);
        }

        public Task GetUserFollowers(string accountName, CancellationToken cancellationToken)
        {
            // Stores the task before it completes, so GetUserMedia can await it even while it is
            // still running.
            return followers[accountName] = SocialRequest.Get<InstagramFollowers>(ApiUrl($"users/{accountName}/"), cancellationToken);
        }

        public async Task GetUserMedia(string accountName, DateTime untilDate, int maxPost, CancellationToken cancellationToken)
        {
            var until = new DateTimeOffset(untilDate.ToUniversalTime()).ToUnixTimeSeconds();
            // max_timestamp takes the date as Unix seconds in UTC, and count caps the number of
            // items returned.
            var profile = await SocialRequest.Get<InstagramProfile>(ApiUrl($"users/{accountName}/media/recent/", $"count={maxPost}&max_timestamp={until}"), cancellationToken);
            if (profile != null && followers.TryGetValue(accountName, out var followersTask))
            {
                // A null follower response, or one missing any step of the chain, sets the count
                // to 0.
                profile.NumberOfFollowers = (await followersTask)?.Data?.Counts?.followed_by ?? 0;
            }

            // Raised even when profile is null, so handlers receive a null payload on failure.
            onDataRetrieved?.Invoke(this, profile);
        }

        public Task<bool> LikePost(string postId, bool like)
        {
            var url = ApiUrl($"media/{postId}/likes");
            // Liking posts empty content to the likes edge; unliking deletes the same edge.
            return like ? PostData(new StringContent(string.Empty), url) : DeleteData(url);
        }

        public void PublishAComment(string postId, string message)
        {
            // The returned task is not awaited, so the caller gets no result or error.
            PostData(new FormUrlEncodedContent(new Dictionary<string, string> { { "text", message } }), ApiUrl($"media/{postId}/comments"));
        }

        public async Task GetComments(InstagramAsset instagramAsset, CancellationToken cancellationToken)
        {
            var comments = await SocialRequest.Get<CommentsData>(ApiUrl($"media/{instagramAsset.Id}/comments"), cancellationToken);
            // A null response leaves the asset's comments unchanged but still raises the event.
            foreach (var comment in comments?.data ?? new List<Datum>())
            {
                instagramAsset.Comments.Add(new SocialComment
                {
                    Message = comment.Text,
                    UserName = comment.From?.UserName,
                    UserId = comment.From?.Id,
                    UserPicture = comment.From?.Profile_picture,
                    Date = comment.Created_time
                });
            }

            onCommentsRetrieved?.Invoke(this, instagramAsset);
        }

        public Task<InstagramSearchUser> Search(string text, CancellationToken cancellationToken)
        {
            return SocialRequest.Get<InstagramSearchUser>(ApiUrl("users/search", $"q={Uri.EscapeDataString(text)}"), cancellationToken);
        }

        /// <summary>
        /// Static, and reads the static identity. ApiUrl("users/self/") gives host +
        /// "v1/users/self/?", followed by "&amp;access_token=" and the escaped token when one is
        /// set.
        /// </summary>
        private static string ApiUrl(string path, string query = null)
        {
            var url = ServerApiEnd.Social("instagram", "https://api.instagram.com/") + "v1/" + path + "?" + query;
            return identity?.Token == null ? url : $"{url}&access_token={Uri.EscapeDataString(identity.Token)}";
        }
    }
}
