/*
 * Facebook Graph client built on SocialManagerBase. Every call forms a Graph address with
 * GraphUrl, which appends the static identity's access token when present. Reads go through
 * SocialRequest, and writes through PostData or DeleteData from the base. Comment reads deliver
 * results through the base's onCommentsRetrieved event instead of returning them. The identity is
 * static, so every instance shares one login.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.SocialMedia.Facebook;
using Bellalix.Models.Server.Users;
using Bellalix.ServerConnection.FacebookConnection;
using Bellalix.ServerConnection.Operations;
using Bellalix.Services.Analytics;
using Bellalix.Utils.LogServices;

namespace Bellalix.ServerConnection.Managers.SocialMedia
{
    public abstract class FacebookManager : SocialManagerBase<FacebookPage>, IFacebookManager
    {
        /// <summary>
        /// Field list nested inside the posts edge of page requests; summary(true) asks for like
        /// and comment totals.
        /// </summary>
        private const string PostFields = "id,from,message,created_time,type,link,source,full_picture,attachments,likes.summary(true),comments.summary(true),shares";
        private static Identity identity;

        protected FacebookManager(ILogService logService, ISocialLogin socialLogin, IAnalyticsManager analyticsManager)
            : base(logService, socialLogin, analyticsManager)
        {
        }

        protected override Identity Identity
        {
            get { return identity; }
            set { identity = value; }
        }

        public Task<FacebookPage> GetUserInformation()
        {
            return SocialRequest.Get<FacebookPage>(GraphUrl("me", "fields=id,name,picture"), CancellationToken.None);
        }

        /// <summary>
        /// The date becomes Unix seconds for until(): 90 seconds after the epoch in UTC gives
        /// until(90). An unspecified-kind date is treated as local time by ToUniversalTime. The
        /// doubled braces emit literal braces around PostFields.
        /// </summary>
        public Task GetPageInformation(string pageName, DateTime date, int maxQuantityPosts, CancellationToken cancellationToken, bool isProfileChannel = false)
        {
            var until = new DateTimeOffset(date.ToUniversalTime()).ToUnixTimeSeconds();
            var fields = $"fields=id,name,fan_count,picture,cover,posts.limit({maxQuantityPosts}).until({until}){{{PostFields}}}";
            // The page name is escaped because it forms a path segment.
            return GetData(GraphUrl(Uri.EscapeDataString(pageName), fields), cancellationToken, date);
        }

        public Task PublishAComment(string postId, string message)
        {
            return PostData(Form("message", message), GraphUrl($"{postId}/comments"));
        }

        public void SharePost(string comment, string postUrl = "")
        {
            // The returned task is not awaited, so the caller gets no completion or error signal.
            PostData(Form("message", comment, "link", postUrl), GraphUrl("me/feed"));
        }

        public async Task GetComments(FacebookAsset facebookAsset, CancellationToken cancellationToken)
        {
            // A null response gives an empty loop; the event below still fires with the asset's
            // comments unchanged.
            var comments = await SocialRequest.Get<Data>(GraphUrl($"{facebookAsset.Id}/comments", "fields=from,message,created_time"), cancellationToken);
            foreach (var comment in comments?.data ?? new List<CommentsData>())
            {
                facebookAsset.Comments.Add(new SocialComment
                {
                    Message = comment.message,
                    UserName = comment.from?.Name,
                    UserId = comment.from?.id.ToString(),
                    UserPicture = GraphUrl($"{comment.from?.id}/picture"),
                    Date = comment.created_time
                });
            }

            onCommentsRetrieved?.Invoke(this, facebookAsset);
        }

        public Task<bool> LikePost(string postId, bool like)
        {
            var url = GraphUrl($"{postId}/likes");
            // Liking posts empty content to the likes edge; unliking deletes the same edge.
            return like ? PostData(new StringContent(string.Empty), url) : DeleteData(url);
        }

        public async Task GetVideoUrl(FacebookAsset facebookAsset)
        {
            var video = await SocialRequest.Get<Post>(GraphUrl(facebookAsset.VideoId, "fields=source"), CancellationToken.None);
            // Keeps the existing VideoUrl when the request fails or returns no source.
            if (video?.Source != null)
            {
                facebookAsset.VideoUrl = video.Source;
            }
        }

        public Task<SearchData> SearchPages(string text, CancellationToken cancellationToken)
        {
            return SocialRequest.Get<SearchData>(GraphUrl("search", $"q={Uri.EscapeDataString(text)}&type=page&fields=id,name,picture,is_verified"), cancellationToken);
        }

        /// <summary>
        /// Builds host + "v2.8/" + path + "?" + query. GraphUrl("me", "fields=id") gives
        /// ".../v2.8/me?fields=id", followed by "&amp;access_token=" and the escaped token when one
        /// is set. With no query, the token follows the bare "?".
        /// </summary>
        private string GraphUrl(string path, string query = null)
        {
            var url = ServerApiEnd.Social("facebook", "https://graph.facebook.com/") + "v2.8/" + path + "?" + query;
            return identity?.Token == null ? url : $"{url}&access_token={Uri.EscapeDataString(identity.Token)}";
        }

        /// <summary>
        /// Takes alternating names and values, so it needs an even count: Form("message", m,
        /// "link", u) gives message=m&amp;link=u. A repeated name keeps its last value.
        /// </summary>
        private static HttpContent Form(params string[] fields)
        {
            var values = new Dictionary<string, string>();
            for (var i = 0; i < fields.Length; i += 2)
            {
                values[fields[i]] = fields[i + 1];
            }

            return new FormUrlEncodedContent(values);
        }
    }
}
