/*
 * Holds int app, user and main channel ids, plus a name and an image URL.
 */
namespace Bellalix.Models.Server.Channels
{
    public class UserData
    {
        public int AppId { get; set; }
        public int UserId { get; set; }
        public int MainChannelId { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }
    }
}
