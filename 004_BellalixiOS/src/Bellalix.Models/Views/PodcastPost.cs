/*
 * Grouping post for a podcast, tagged SocialNetworkType.Podcast, with a music id and the playlist
 * itself.
 */
using Bellalix.Models.Server.AudioAsset;

namespace Bellalix.Models.Views
{
    public class PodcastPost : MultiNetworkPostBase
    {
        public PodcastPost()
        {
            SocialNetworkType = SocialNetworkType.Podcast;
        }

        public string MusicId { get; set; }

        public IAudioPlaylist Playlist { get; set; }
    }
}
