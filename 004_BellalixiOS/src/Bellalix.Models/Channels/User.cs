/*
 * Minimal user record tying an id and name to a main channel id and an image.
 */
namespace Bellalix.Models.Channels
{
    public class User
    {
        public string Id { get; set; }

        public string MainChannelId { get; set; }

        public string Name { get; set; }

        public string Image { get; set; }
    }
}
