/*
 * Grouping post for a playlist, tagged SocialNetworkType.Playlist, with a music id and the
 * playlist itself.
 */
using Bellalix.Models.Server.AudioAsset;

namespace Bellalix.Models.Views
{
    public class PlaylistPost : MultiNetworkPostBase
    {
        public PlaylistPost()
        {
            SocialNetworkType = SocialNetworkType.Playlist;
        }

        public string MusicId { get; set; }

        public IAudioPlaylist Playlist { get; set; }
    }
}
