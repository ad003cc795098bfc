/*
 * One comment on a social post: the text, the author's name, id and picture, and the date kept as
 * a string.
 */
namespace Bellalix.Models.Channels
{
    public class SocialComment
    {
        public string Message { get; set; }

        public string UserName { get; set; }

        public string UserId { get; set; }

        public string UserPicture { get; set; }

        public string Date { get; set; }
    }
}
