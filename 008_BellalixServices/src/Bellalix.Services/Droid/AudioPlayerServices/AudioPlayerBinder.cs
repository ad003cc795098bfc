/*
 * Binder handed to clients that bind to the audio player service, letting them reach the
 * AudioPlayer instance directly.
 */
using Android.OS;

namespace Bellalix.Services.Droid.AudioPlayerServices
{
    public class AudioPlayerBinder : Binder
    {
        private readonly AudioPlayer service;

        public AudioPlayerBinder(AudioPlayer service)
        {
            this.service = service;
        }

        public AudioPlayer GetMediaPlayerService()
        {
            return service;
        }
    }
}
