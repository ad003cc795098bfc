/*
 * Audio post tagged SocialNetworkType.Audio, carrying image data, a playlist, a playing flag and a
 * position. Subclasses such as RadioPost overwrite the type after this constructor runs.
 */
using System.Collections.Generic;

using Bellalix.Models.Server.AudioAsset;

namespace Bellalix.Models.Views
{
    public class AudioPost : PostBase
    {
        public AudioPost()
        {
            ImageData = new List<ImageData>();
            SocialNetworkType = SocialNetworkType.Audio;
        }

        public IList<ImageData> ImageData { get; set; }

        public bool IsPlaying { get; set; }

        public IAudioPlaylist Playlist { get; set; }

        public int Position { get; set; }
    }
}
