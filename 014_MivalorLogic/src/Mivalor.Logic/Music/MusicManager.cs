/*
 * Handles user playlists and the music catalog lists against the server and the local cache. Track
 * edits go to the server through the music connection manager. Creating a playlist also fetches
 * the new channel, adds it to the DataStorage given by Load and caches that storage. Sorting
 * rewrites the stored channel's playlist order. The Load methods fetch catalog items and cache
 * them, while the matching Get methods read only from the cache. Load must run before
 * CreatePlaylist or SortTracksInPlaylist, since both use dataStorage.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Channels.Logic.ChannelLogic.Factories;
using Bellalix.Channels.Logic.Music.Offline;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.Predictive;
using Track = Bellalix.Models.Server.AudioAsset.Music.Track;
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.Factories;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DataLogic.ChannelContentLogic;
using Mivalor.Logic.Premium;

namespace Mivalor.Logic.Music
{
	public partial class MusicManager: IMusicManager
	{
		private readonly IConnectionChannelsManager connectionChannelsManager;
		private readonly IConnectionChannelsMusicManager connectionMusicManager;
		private readonly IChannelContentUploader channelUploader;
		private readonly IChannelFactory channelFactory;
		private readonly ICacheLogicManager cacheManager;
		private  readonly IPremiumLogicManager premiumLogicManager;
		private readonly IMivalorAssetCreator mivalorAssetCreator;
		private readonly IOfflineManager offlineManager;
		private DataStorage dataStorage;
		/// <summary>
		/// Shared across CreatePlaylist calls: each new call cancels the previous call's token
		/// before creating a new source for its channel fetch.
		/// </summary>
		private CancellationTokenSource cancellationTokenSource;

		public MusicManager(
			IConnectionChannelsMusicManager connectionMusicManager, IChannelContentUploader channelUploader,
			IConnectionChannelsManager connectionChannelsManager, IChannelFactory channelFactory,
			ICacheLogicManager cacheManager, IPremiumLogicManager premiumLogicManager,
			IMivalorAssetCreator mivalorAssetCreator, IOfflineManager offlineManager)
		{
			this.connectionMusicManager = connectionMusicManager;
			this.channelUploader = channelUploader;
			this.connectionChannelsManager = connectionChannelsManager;
			this.channelFactory = channelFactory;
			this.cacheManager = cacheManager;
			this.premiumLogicManager = premiumLogicManager;
			this.mivalorAssetCreator = mivalorAssetCreator;
			this.offlineManager = offlineManager;
		}

		public void Load(DataStorage dataStorage)
		{
			this.dataStorage = dataStorage;
		}

		/// <summary>
		/// The playlist channel is fetched and built first so the premium rule can inspect it. The
		/// method returns false if the channel is not found or no more tracks are allowed,
		/// otherwise the server's result.
		/// </summary>
		public async Task<bool> AddTrackToPlaylist(string playlistId, string trackId)
		{
			var cancellationtokenSource = new CancellationTokenSource();
			var channelData = await connectionChannelsManager.GetChannel(playlistId, cancellationtokenSource.Token);
			if (channelData != null)
			{
				var channel = Create(channelData);
				if (premiumLogicManager.CanAddMoreTracks(channel))
				{
					var success = await connectionMusicManager.AddTrackToPlaylist(playlistId, trackId);
					if (success)
					{
						var id = GetIdFromPlaylist(channel);
						if (offlineManager.IsPlaylistOffline(id))
						{
							offlineManager.DownloadTrack(trackId);
						}
					}

					return success;
				}
			}
			return false;
		}

		public async Task<Channel> CreatePlaylist(string name, string color, MediaItem mediaItem = null, 
			List<SocialNetwork> listSocialNetwork = null, string description = null)
		{
			var playlistId = await connectionMusicManager.CreatePlaylist(name, color);
		    // A positive id means the server created the playlist; zero or less returns null
		    // without touching storage.
		    if (playlistId > 0)
		    {
		        if (cancellationTokenSource == null)
		            cancellationTokenSource = new CancellationTokenSource();
		        else
		        {
		            cancellationTokenSource.Cancel();
		            cancellationTokenSource = new CancellationTokenSource();
		        }
		        var channelData = await connectionChannelsManager.GetChannel(playlistId.ToString(), cancellationTokenSource.Token);
		        if (channelData != null)
		        {
		            var channel = channelFactory.Create(channelData);
					// Description and social networks are applied to the local channel object
					// before it is stored and cached.
					channel.Description = description;
					channel.SocialNetworks = listSocialNetwork;
		            dataStorage.AddToMyChannels(channel);
		            cacheManager.Upload(dataStorage);
		            // The media upload runs in the background; the channel is returned without
		            // waiting for it.
		            if (mediaItem != null)
		                Task.Run(() => channelUploader.Upload(channel, mediaItem, false));
		            return channel;
		        }
		    }
		    return null;
		}

		public async Task<bool> RemoveTrackFromPlaylist(string playlistId, string trackId)
		{
			return await connectionMusicManager.RemoveTrackFromPlaylist(playlistId, trackId);
		}

		public async Task<bool> SortTracksInPlaylist(string channelId, IList<string> trackIds)
		{
			// The stored channel is reordered whatever the server answers; only a success writes
			// it to the cache.
			var success = await connectionMusicManager.SortTracksInPlaylist(channelId, trackIds);
			var channel = ReorderAssets(channelId, trackIds);
			if (success)
			{
				cacheManager.Upload(channel);
			}

			return success;
		}

		public async Task<IEnumerable<PredictiveItemMusic>> LoadMusic()
		{
			var musicData = await connectionMusicManager.GetMusicItems();
			// Only a non-empty result replaces the cached items; null or empty data leaves the
			// cache as it is and returns an empty list. The radio and podcast loaders follow the
			// same rule.
			if (musicData != null && musicData.Data != null && musicData.Data.Count > 0)
			{
				cacheManager.UploadMusic(musicData.Data);
				return musicData.Data;
			}

			return new List<PredictiveItemMusic>();
		}

		public IEnumerable<PredictiveItemMusic> GetMusicItems()
		{
			return cacheManager.GetPredictiveMusicItems();
		}

		public async Task<IEnumerable<PredictiveItemRadioPodcast>> LoadRadio()
		{
			var radioData = await connectionMusicManager.GetRadioItems();
			if (radioData != null && radioData.Data != null && radioData.Data.Count > 0)
			{
				cacheManager.UploadRadio(radioData.Data);
				return radioData.Data;
			}
			return new List<PredictiveItemRadioPodcast>();
		}

		public IEnumerable<PredictiveItemRadioPodcast> GetRadioItems()
		{
			return cacheManager.GetPredictiveRadioItems();
		}

		public async Task<IEnumerable<PredictiveItemRadioPodcast>> LoadPodcast()
		{
			var podcastData = await connectionMusicManager.GetPodcastItems();
			if (podcastData != null && podcastData.Data != null && podcastData.Data.Count > 0)
			{
				cacheManager.UploadPodcast(podcastData.Data);
				return podcastData.Data;
			}
			return new List<PredictiveItemRadioPodcast>();
		}

		public IEnumerable<PredictiveItemRadioPodcast> GetPodcastItems()
		{
			return cacheManager.GetPredictivePodcastItems();
		}

		public async Task<IEnumerable<PredictiveItemTunemoji>> LoadTunemoji()
		{
			// No server call is made: an empty list is cached and returned each time.
			var listTuneMojis = new List<PredictiveItemTunemoji> ();
			cacheManager.UploadTunemoji (listTuneMojis);
			return listTuneMojis;
		}

		public IEnumerable<PredictiveItemTunemoji> GetTunemojiItems()
		{
			return cacheManager.GetPredictiveTunemojiItems();
		}

		/// <summary>
		/// Rebuilds the stored channel's playlist so that it follows trackIds. The playlist is the
		/// first asset whose runtime type is exactly PlaylistAsset and whose Type is Playlist. Min
		/// over nullable indexes gives null when there is none, which becomes -1. Ids not found are
		/// dropped and a repeated id adds the track again: tracks 3, 5, 7 with trackIds "7", "3"
		/// become 7, 3.
		/// </summary>
		private Channel ReorderAssets(string channelId, IList<string> trackIds)
		{
			var channel = dataStorage.Channels[channelId];
			var listTracks = new List<Track>();
			for (int i = 0; i < trackIds.Count; i++)
			{
				var playlistIndex =
					channel.Assets.Select((value, index) => new { value, index }).Where(x => x.value?.GetType() == typeof(PlaylistAsset) && x.value.Type == AssetType.Playlist)
						.Min(x => (int?)x.index) ?? -1;
				if (playlistIndex != -1)
				{
					var tracks = ((Playlist)((PlaylistAsset)channel.Assets[playlistIndex]).PlayList).tracks;
					foreach (var track in tracks)
					{
						// Ids are compared as strings, so track.id is converted with ToString
						// before matching.
						if (track.id.ToString() == trackIds[i])
						{
							listTracks.Add(track);
							break;
						}
					}
				}
			}
			// With no assets, the channel is returned unchanged and the collected tracks are
			// discarded.
			if (channel.Assets.Any())
			{
				var playlistIndex =
					channel.Assets.Select((value, index) => new { value, index }).Where(x => x.value?.GetType() == typeof(PlaylistAsset) && x.value.Type == AssetType.Playlist)
						.Min(x => (int?)x.index) ?? -1;
				if (playlistIndex != -1)
				{
					((Playlist)((PlaylistAsset) channel.Assets[playlistIndex]).PlayList).tracks = listTracks;

					// The same asset is also read as a MultinetworkAsset, and its child assets are
					// reordered by Id in the same way, so both lists follow trackIds.
					var multinetworks = ((MultinetworkAsset)channel.Assets[playlistIndex]).Assets;
					var listMultinetworks = new List<AssetBase>();
					for (int i = 0; i < trackIds.Count; i++)
					{
						foreach (var trackAsset in multinetworks)
						{
							if (trackAsset.Id == trackIds[i])
							{
								listMultinetworks.Add(trackAsset);
								break;
							}
						}
					}
					if (playlistIndex != -1)
					{
						((MultinetworkAsset)channel.Assets[playlistIndex]).Assets = listMultinetworks;
					}
				}
			}

			return channel;
		}

		/// <summary>
		/// Returns the Id of the first PlaylistAsset in the channel, or an empty string if there is
		/// none or its Id is null.
		/// </summary>
		private string GetIdFromPlaylist(Channel channel)
		{
			return channel.Assets.OfType<PlaylistAsset>().FirstOrDefault()?.Id ?? string.Empty;
		}

		/// <summary>
		/// Builds the channel with the factory, then appends one asset from the asset creator for
		/// each content item of channelData; null input gives null.
		/// </summary>
		private Channel Create(ChannelData channelData)
		{
			if (channelData != null)
			{
				var channel = channelFactory.Create(channelData);
				IList<AssetBase> assets = new List<AssetBase>();
				foreach (var assetSocial in channelData.Content)
				{
					var asset = mivalorAssetCreator.Create(assetSocial);
					if (asset is MivalorAsset)
					{
						assets.Add((MivalorAsset)asset);
					}
					channel.Assets.Add(asset);
				}

				return channel;
			}
			return null;
		}
	}
}
