/*
 * A social network linked to a channel, with its type, name, image and a follower count kept as
 * text.
 */
namespace Bellalix.Models.Server.Channels
{
    public class SocialNetwork
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public SocialNetworkTypes Type { get; set; }
        public string Followers { get; set; }
        public string Image { get; set; }
    }
}
