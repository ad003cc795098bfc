/*
 * Declares sharing of channels, links and posts, each with a directShare flag that defaults to
 * true, plus an OnUrlBuilded event carrying a string.
 */
using System;

namespace Bellalix.Services.ShareService
{
    public interface IShareService
    {
        event EventHandler<string> OnUrlBuilded;
        void ShareChannel(string id, string channelUrl, string channelName, bool directShare = true);
        void ShareLink(string parentId, string channelId, string channelContentId, string image, string nameToShare, bool directShare = true);

        void SharePost(string id, string imageUrl = "", string text = "", bool directShare = true);
    }
}
