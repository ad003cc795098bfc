/*
 * Adds an int id and a URL to ValidationModel's validity flag and error message.
 */
using Bellalix.Models.Server.Channels.NewModels;

namespace Bellalix.Models.Server.Channels
{
    public class ChannelContentUploaded:ValidationModel
    {
        public int Id { get; set; }
        public string Url { get; set; }
    }
}
