/*
 * A TuneMoji with an id and title, a video with optional width and height, and an image; each
 * media part holds a URL.
 */
namespace Bellalix.Models.Server.TuneMojis
{
    public class TuneMoji
    {
        public long id { get; set; }
        public string title { get; set; }
        public TuneMojiVideo video { get; set; }
        public TuneMojiImage image { get; set; }
    }
    public class TuneMojiVideo
    {
        public string url { get; set; }
        public int? width { get; set; }
        public int? height { get; set; }
    }
    public class TuneMojiImage
    {
        public string url { get; set; }
    }
}
