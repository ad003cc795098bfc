using System;
using BranchXamarinSDK;
using Bellalix.Models.ShareLink;
using Bellalix.Services.ShareService;
using Bellalix.Utils.Tools;
using Newtonsoft.Json;

namespace Bellalix.Services.Droid.ShareService
{
    /// <summary>
    /// Share service.
    /// </summary>
    public class ShareService : IShareService, IBranchUrlInterface
    {
		private ILocalize localize;

        /// <summary>
        /// Raises the on url builded event.
        /// </summary>
        public event EventHandler<string> OnUrlBuilded;

		public ShareService(ILocalize localize)
		{
			this.localize = localize;
		}

        /// <summary>
        /// Create URL to Share.
        /// </summary>
        /// <param name="id">Element ID.</param>
        /// <param name="imageUrl">Image URL.</param>
        /// <param name="text">Text to share.</param>
        /// <param name="directShare">If set to <c>true</c> direct share.</param>
        public void SharePost(string id, string imageUrl = "", string text = "", bool directShare = true)
        {
            // A post share sets only the content id. A channel share sets only the channel id.
            // ParentId is set only by direct ShareLink callers.
            ShareLink(null, null, id, imageUrl, text, directShare);
        }

        /// <summary>
        /// Create URL to Share.
        /// </summary>
        /// <param name="id">Element ID.</param>
        /// <param name="channelUrl">Image URL.</param>
        /// <param name="channelName">Text to share.</param>
        /// <param name="directShare">If set to <c>true</c> direct share.</param>
        public void ShareChannel(string id, string channelUrl, string channelName, bool directShare = true)
        {
            ShareLink(null, id, null, channelUrl, channelName, directShare);
        }

		/// <summary>
		/// Create URL to Share.
		/// </summary>
		/// <param name="parentId">PodcastMMusic or Contest ID.</param>
        /// <param name="channelId">Channel ID.</param>
        /// <param name="channelContentId">Post ID.</param>
		/// <param name="image">Image URL.</param>
		/// <param name="nameToShare">Text to share.</param>
        /// <param name="directShare">If set to <c>true</c> direct Share.</param>
        public void ShareLink(string parentId, string channelId, string channelContentId, 
                              string image, string nameToShare, bool directShare = true)
		{
			var buo = new BranchUniversalObject();

			var metadata = new ShareModel
            {
                ParentId = parentId,
                ChannelId = channelId,
                ChannelContentId = channelContentId
            }; 
			// The id triple travels as JSON in canonicalIdentifier, the same shape
			// MessagingManager emits, so ShareModel's field names must stay stable.
			var json = JsonConvert.SerializeObject(metadata);
			buo.canonicalIdentifier = json;
			buo.imageUrl = image;
			buo.title = nameToShare;

			//Create optional BranchLinkProperties object
			var lp = new BranchLinkProperties();
			// Each assignment replaces the previous one, so the link is built with feature
			// "kik-share".
			lp.feature = "sharing";
			lp.feature = "facebook";
			lp.feature = "whatsapp";
			lp.feature = "kik-share";

            var shareTitle = string.Empty;
            // Every share uses the "SharePlaylist" localized title, whatever the content type.
            shareTitle = localize.GetString("SharePlaylist");
            // A direct share opens the Branch share sheet. Otherwise a short URL is requested with
            // this object as callback, and the result arrives later through ReceivedUrl and
            // OnUrlBuilded.
            if (directShare)
            {
                //Share a link
                Branch.GetInstance().ShareLink(null, buo, lp, shareTitle);
            }
            else
            {
                Branch.GetInstance().GetShortURL(this, buo, lp);
            }
		}

		/// <summary>
		/// Receiveds the URL.
		/// </summary>
		/// <param name="uri">URI.</param>
		public void ReceivedUrl(string uri)
		{
            OnUrlBuilded?.Invoke(this, uri);
		}

		/// <summary>
		/// URLs the request error.
		/// </summary>
		/// <param name="error">Error.</param>
		public void UrlRequestError(BranchError error)
		{
		}
    }
}
