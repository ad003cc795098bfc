/*
 * Keeps the music discovery selection as an ordered list of channel ids, persisted as JSON in the
 * settings store and resolved back to Channel objects through the shared MyChannelsCache.Channels
 * lookup. SetUp supplies the store and must run first. Initialize or ResetData then assigns the id
 * list that SetData, GetMusicDataIds and MusicDiscovery read. SetData records each channel's id
 * and adds unknown channels to the shared lookup so later reads can resolve them.
 */
namespace Bellalix.Channels.Logic.Cache
{
	using System.Collections.Generic;

	using Bellalix.Models.Channels;

	using Newtonsoft.Json;

	using Plugin.Settings.Abstractions;

	public class DiscoveryMusicCache : IDiscoveryMusicCache, ICacheManager
	{
		private ISettings cache;

		private IList<Channel> musicDiscovery;

		private IList<string> channelsIds;

		private const string MusicDiscoveryKey = "music_discovery_key";

		private const string MusicChannelsKey = "music_channels_key";

		public IEnumerable<string> GetMusicDataIds()
		{
			return this.channelsIds;
		}

		/// <summary>
		/// Rebuilds the list on every read from channelsIds, in id order, and skips ids not present
		/// in MyChannelsCache.Channels; for ids [a, b] with only b cached, the result is [b].
		/// </summary>
		public IList<Channel> MusicDiscovery
		{
			get
			{
				this.musicDiscovery = new List<Channel>();

				foreach (var id in this.channelsIds)
				{
					if (MyChannelsCache.Channels.ContainsKey(id))
					{
						this.musicDiscovery.Add(MyChannelsCache.Channels[id]);
					}
				}

				return this.musicDiscovery;
			}
		}

		public void Initialize()
		{
			var jsonDataMusicDiscovery = this.cache.GetValueOrDefault(MusicDiscoveryKey, string.Empty);

			if (!string.IsNullOrWhiteSpace(jsonDataMusicDiscovery))
			{
				this.musicDiscovery = JsonConvert.DeserializeObject<IList<Channel>>(jsonDataMusicDiscovery);
			}
			else
			{
				this.musicDiscovery = new List<Channel>();
			}

			// A missing or whitespace value yields an empty id list rather than null, so the id
			// readers and SetData's Clear can use it.
			var jsonDataMusicChannels = this.cache.GetValueOrDefault(MusicChannelsKey, string.Empty);
			if (!string.IsNullOrWhiteSpace(jsonDataMusicChannels))
			{
				var channelsIds = JsonConvert.DeserializeObject<IList<string>>(jsonDataMusicChannels);

				this.channelsIds = channelsIds;
			}
			else
			{
				this.channelsIds = new List<string>();
			}
		}

		public void ResetData()
		{
			this.cache.AddOrUpdateValue(MusicDiscoveryKey, string.Empty);
			this.cache.AddOrUpdateValue(MusicChannelsKey, string.Empty);
			this.musicDiscovery = new List<Channel>();
			this.channelsIds = new List<string>();
		}

		public void SetData(IList<Channel> musicDiscovery)
		{
			this.musicDiscovery = musicDiscovery;

			this.channelsIds.Clear();
			foreach (var channel in musicDiscovery)
			{
				this.channelsIds.Add(channel.Id);
				// A channel already in the shared lookup is left as it is, so the existing entry
				// wins over the incoming object.
				if (!MyChannelsCache.Channels.ContainsKey(channel.Id))
				{
					MyChannelsCache.Channels.TryAdd(channel.Id, channel);
				}
			}

			musicDiscovery.Clear();
			var jsonMusicDiscovery = JsonConvert.SerializeObject(musicDiscovery);
			this.cache.AddOrUpdateValue(MusicDiscoveryKey, jsonMusicDiscovery);
			var jsonChannelsOfTheDay = JsonConvert.SerializeObject(this.channelsIds);
			this.cache.AddOrUpdateValue(MusicChannelsKey, jsonChannelsOfTheDay);
		}

		public void SetUp(ISettings appSettings)
		{
			this.cache = appSettings;
		}
	}
}
