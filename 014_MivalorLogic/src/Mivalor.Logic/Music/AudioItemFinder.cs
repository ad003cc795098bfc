/*
 * Finds, among a multi-network post's posts, the one matching what the audio player is playing,
 * comparing ids as strings. The current track is checked only for a PlaylistPost and the current
 * episode only for a PodcastPost, by exact runtime type, so subclasses do not match. Any other
 * case returns null.
 */
using System.Linq;
using Bellalix.Services.Player.AudioPlayerServices;
using Bellalix.Models.Views;
using Bellalix.Models.Server.AudioAsset.Music;
using XLabs.Ioc;
using Bellalix.Models.Server.AudioAsset.Podcast;

namespace Mivalor.Logic.Music
{
    public static class AudioItemFinder
    {
        public static PostBase GetCurrentAudioPost(MultiNetworkPostBase multinetwork)
        {
            var audioPlayer = Resolver.Resolve<IAudioPlayer>();
            Track track = audioPlayer.GetCurrentTrack();
            if (track != null && multinetwork.GetType() == typeof(Bellalix.Models.Views.PlaylistPost))
            {
               return multinetwork.Posts.FirstOrDefault(p=>p.Id == track.id.ToString());
            }

            PodcastEpisode podcast = audioPlayer.GetCurrentEpisode();
            if(podcast != null && multinetwork.GetType() == typeof(Bellalix.Models.Views.PodcastPost))
            {
                return multinetwork.Posts.FirstOrDefault(p => p.Id == podcast.id.ToString());
            }

            return null;
        }
    }
}
