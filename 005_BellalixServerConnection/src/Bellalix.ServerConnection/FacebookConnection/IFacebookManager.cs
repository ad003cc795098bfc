/*
 * Facebook contract built on ISocialManager<FacebookPage>, so its inherited OnDataRetrieved event
 * carries a FacebookPage. Several fetches, such as GetPageInformation, GetComments and
 * GetVideoUrl, return a plain Task with no result value.
 */
using System;
using Bellalix.Models.Server.SocialMedia.Facebook;
using System.Threading.Tasks;
using System.Threading;
using Bellalix.Models.Channels;

namespace Bellalix.ServerConnection.FacebookConnection
{
    public interface IFacebookManager : Managers.ISocialManager<FacebookPage>
    {
        Task<FacebookPage> GetUserInformation();
        /// <summary>
        /// isProfileChannel is optional and stays false unless the caller passes true.
        /// </summary>
        Task GetPageInformation(string pageName, DateTime date, int maxQuantityPosts, CancellationToken cancellationToken, bool isProfileChannel = false);
        Task PublishAComment(string postId, string message);
        /// <summary>
        /// SharePost is synchronous and returns nothing, so callers cannot await it; postUrl may be
        /// omitted.
        /// </summary>
        void SharePost(string comment, string postUrl = "");
        Task GetComments(FacebookAsset facebookAsset, CancellationToken cancellationToken);
        Task<bool> LikePost(string postId, bool like);
        Task GetVideoUrl(FacebookAsset facebookAsset);
        Task<SearchData> SearchPages(string text, CancellationToken cancellationToken);
    }
}
