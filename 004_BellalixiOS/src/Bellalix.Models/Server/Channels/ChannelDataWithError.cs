/*
 * Wraps a single ChannelData value in a Data property.
 */
namespace Bellalix.Models.Server.Channels
{
    public class ChannelDataWithError
    {
        public ChannelData Data { get; set; }
    }
}
