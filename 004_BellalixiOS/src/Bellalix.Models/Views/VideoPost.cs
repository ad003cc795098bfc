/*
 * Base for video posts with a stream URL, video size, and playing and muted state; Title starts
 * empty. VideoPost and YoutubeVideoPost add nothing to it.
 */
namespace Bellalix.Models.Views
{
    public abstract class VideoPostBase : PostBase
    {
        public VideoPostBase()
        {
            Title = string.Empty;
        }

        public string StremUrl { get; set; }

        public int VideoHeight { get; set; }

        public int VideoWidth { get; set; }

        public bool IsPlaying { get; set; }

        public bool IsMuted { get; set; }
    }

    public class VideoPost : VideoPostBase
    {
    }

    public class YoutubeVideoPost : VideoPostBase
    {
    }
}
