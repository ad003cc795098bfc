/*
 * Music-side contract on top of IConnectionManager: playlist creation and editing, plus predictive
 * item sets for music, radio, podcasts and tunemojis.
 */
using Bellalix.Models.Server.Channels;
using System.Collections.Generic;
using System.Threading.Tasks;
using Channel = Bellalix.Models.Channels.Channel;

namespace Bellalix.ServerConnection.Managers
{
    public interface IConnectionChannelsMusicManager : IConnectionManager
    {
        /// <summary>
        /// Returns an int, while the playlist edit calls below take the playlist id as a string.
        /// </summary>
        Task<int> CreatePlaylist(string name, string color);
        Task<bool> AddTrackToPlaylist(string playlistId, string trackId);
        Task<bool> RemoveTrackFromPlaylist(string playlistId, string trackId);
        /// <summary>
        /// trackIds is an ordered list, so the sequence of the ids is passed to the implementation.
        /// </summary>
        Task<bool> SortTracksInPlaylist(string playlistId, IList<string> trackIds);
        Task<PredictiveDataMusic> GetMusicItems();
        Task<PredictiveDataRadioPodcast> GetRadioItems();
        Task<PredictiveDataRadioPodcast> GetPodcastItems();
        Task<PredictiveDataTunemoji> GetTunemojiItems();
    }
}
