/*
 * Holds a video URL with two flags, playing and full screen, that callers set and read; it starts
 * no playback itself. Both flags start false. Stop clears both flags, while Pause clears only
 * playing.
 */
namespace Mivalor.Droid.CustomControls.Players
{
    public class YoutubeListener : Java.Lang.Object
    {
        private bool isPlaying;
        private bool isFullScreen;

        public string VideoUrl { get; }

        public YoutubeListener(string videoUrl)
        {
            VideoUrl = videoUrl;
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
            isFullScreen = false;
        }

        public bool IsPlaying()
        {
            return isPlaying;
        }

        public bool IsFullScreen()
        {
            return isFullScreen;
        }

        public void SetFullScreen(bool fullScreen)
        {
            isFullScreen = fullScreen;
        }
    }
}
