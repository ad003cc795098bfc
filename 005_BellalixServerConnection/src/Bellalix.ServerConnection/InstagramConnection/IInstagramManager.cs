/*
 * Instagram contract over ISocialManager<InstagramProfile>, so OnDataRetrieved carries an
 * InstagramProfile. User data, search and like return results, while GetUserMedia,
 * GetUserFollowers and GetComments return a bare Task.
 */
using System;
using Bellalix.Models.Server.SocialMedia.Instagram;
using System.Threading.Tasks;
using System.Threading;
using Bellalix.Models.Channels;

namespace Bellalix.ServerConnection.InstagramConnection
{
    public interface IInstagramManager : Managers.ISocialManager<InstagramProfile>
    {
        Task<InstagramUserData> GetUserData();
        Task GetUserMedia(string accountName, DateTime untilDate, int maxPost, CancellationToken cancellationToken);
        Task GetUserFollowers(string accountName, CancellationToken cancellationToken);
        Task<bool> LikePost(string postId, bool like);
        /// <summary>
        /// Unlike LikePost, this returns void, so the caller cannot await it or see whether the
        /// comment was accepted.
        /// </summary>
        void PublishAComment(string postId, string message);
        Task GetComments(InstagramAsset instagramAsset, CancellationToken cancellationToken);
        Task<InstagramSearchUser> Search(string text, CancellationToken cancellationToken);
    }
}
