/*
 * Holds a single image URL for a channel.
 */
namespace Bellalix.Models.Server.Channels
{
    public class ChannelImageUrl
    {
        public string Url { get; set; }
    }
}
