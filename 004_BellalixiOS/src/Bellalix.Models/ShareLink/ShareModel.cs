/*
 * Share-link data: ShareModel carries plain ids, and ShareClientModel holds the parent channel,
 * the channel and the content, the content typed only as object.
 */
namespace Bellalix.Models.ShareLink
{
    public class ShareModel
    {
        public string ParentId { get; set; }
        public string ChannelId { get; set; }
        public string ChannelContentId { get; set; }
    }

    public class ShareClientModel
    {
        public Bellalix.Models.Channels.Channel ParentChannel { get; set; }
        public Bellalix.Models.Channels.Channel Channel { get; set; }
        public object ChannelContent { get; set; }
    }

}
