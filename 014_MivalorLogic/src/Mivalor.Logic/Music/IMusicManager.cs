/*
 * Declares music management: Load takes a DataStorage, playlist calls are awaitable and return a
 * bool, and there are four catalog kinds (music, radio, podcast and tunemoji). Each kind has an
 * awaitable Load that returns its items and a synchronous Get, and the interface does not say
 * whether Get returns what Load fetched.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.Predictive;

namespace Mivalor.Logic.Music
{
	public interface IMusicManager
	{
		void Load(DataStorage dataStorage);
		/// <summary>
		/// Only the name and color are required; the image, social networks and description default
		/// to null.
		/// </summary>
		Task<Channel> CreatePlaylist(string name, string color, MediaItem mediaItem = null, List<SocialNetwork> listSocialNetwork = null, string description = null);
		Task<bool> AddTrackToPlaylist(string playlistId, string trackId);
		Task<bool> RemoveTrackFromPlaylist(string playlistId, string trackId);
		/// <summary>
		/// The trackIds list gives the order the playlist's tracks are to take.
		/// </summary>
		Task<bool> SortTracksInPlaylist(string playlistId, IList<string> trackIds);
		Task<IEnumerable<PredictiveItemMusic>> LoadMusic();
		IEnumerable<PredictiveItemMusic> GetMusicItems();

		Task<IEnumerable<PredictiveItemRadioPodcast>> LoadRadio();
		IEnumerable<PredictiveItemRadioPodcast> GetRadioItems();

		Task<IEnumerable<PredictiveItemRadioPodcast>> LoadPodcast();
		IEnumerable<PredictiveItemRadioPodcast> GetPodcastItems();

		Task<IEnumerable<PredictiveItemTunemoji>> LoadTunemoji();
		IEnumerable<PredictiveItemTunemoji> GetTunemojiItems();
	}
}
