/*
 * A video address paired with its pixel width and height.
 */
namespace Bellalix.Models.Channels
{
    public class VideoItem
    {
        public string Url { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
