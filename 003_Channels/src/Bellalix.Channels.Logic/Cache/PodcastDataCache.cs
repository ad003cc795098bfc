/*
 * Stores podcast discovery as categories mapped to ordered lists of channel ids, persisted as JSON
 * in the settings store under one key. SetData takes full Channel objects, keeps only their ids
 * here and registers the channels in both the supplied DataStorage and MyChannelsCache.Channels.
 * DictionaryPodcastDiscovery later turns the ids back into channels through that shared lookup.
 * SetUp must run before the other methods, and Initialize or ResetData must run before the
 * readers.
 */
namespace Bellalix.Channels.Logic.Cache
{
	using System.Collections.Generic;
	using System.Linq;

	using Bellalix.Models.Channels;

	using Newtonsoft.Json;

	using Plugin.Settings.Abstractions;

	public class PodcastDataCache : IPodcastDataCache, ICacheManager
	{
		private ISettings cache;

		private IDictionary<string, IList<string>> dictionaryPodcastDiscovery;

		private DataStorage dataStorage;

		private const string PodcastDiscoveryKey = "podcast_discovery_key";

		public IEnumerable<string> GetPodcastsIds()
		{
			// Flattens all categories in dictionary order; an id listed under two categories
			// appears twice.
			return this.dictionaryPodcastDiscovery.Values.SelectMany(c => c);
		}

		public IDictionary<string, IList<Channel>> DictionaryPodcastDiscovery
		{
			get
			{
				var resultDictionary = new Dictionary<string, IList<Channel>>();
				// With no shared lookup the result is empty. Otherwise every category is kept,
				// even when none of its ids resolve: {Top: [a, b]} with only a cached gives {Top:
				// [a]}.
				if (MyChannelsCache.Channels != null)
				{
					foreach (var keyPodcastDiscovery in this.dictionaryPodcastDiscovery.Keys)
					{
						var channels = new List<Channel>();
						foreach (var podcast in this.dictionaryPodcastDiscovery[keyPodcastDiscovery])
						{
							if (MyChannelsCache.Channels.ContainsKey(podcast))
							{
								channels.Add(MyChannelsCache.Channels[podcast]);
							}
						}

						resultDictionary.Add(keyPodcastDiscovery, channels);
					}
				}

				return resultDictionary;
			}
		}

		public void Initialize()
		{
			var jsonDictonaryData = this.cache.GetValueOrDefault(PodcastDiscoveryKey, string.Empty);

			if (!string.IsNullOrWhiteSpace(jsonDictonaryData))
			{
				this.dictionaryPodcastDiscovery = JsonConvert.DeserializeObject<IDictionary<string, IList<string>>>(jsonDictonaryData);
			}
			else
			{
				this.dictionaryPodcastDiscovery = new Dictionary<string, IList<string>>();
			}
		}

		public void ResetData()
		{
			this.cache.AddOrUpdateValue(PodcastDiscoveryKey, string.Empty);
			this.dictionaryPodcastDiscovery = new Dictionary<string, IList<string>>();
		}

		public void SetData(IDictionary<string, IList<Channel>> dictionaryPodcastDiscovery, DataStorage dataStorage)
		{
			this.dataStorage = dataStorage;
			IDictionary<string, IList<string>> newDictionaryPodcastDiscovery = new Dictionary<string, IList<string>>();

			foreach (var key in dictionaryPodcastDiscovery.Keys)
			{
				IList<string> podcasts = new List<string>();
				foreach (var podcast in dictionaryPodcastDiscovery[key])
				{
					podcasts.Add(podcast.Id);
					// Both stores are checked before adding, so an id repeated across categories
					// neither throws on Add nor replaces the first channel stored.
					if (!this.dataStorage.Channels.ContainsKey(podcast.Id))
					{
						this.dataStorage.Channels.Add(podcast.Id, podcast);
					}

					if (!MyChannelsCache.Channels.ContainsKey(podcast.Id))
					{
						MyChannelsCache.Channels.TryAdd(podcast.Id, podcast);
					}
				}

				newDictionaryPodcastDiscovery.Add(key, podcasts);
			}

			this.dictionaryPodcastDiscovery = newDictionaryPodcastDiscovery;

			var json2 = JsonConvert.SerializeObject(newDictionaryPodcastDiscovery);
			this.cache.AddOrUpdateValue(PodcastDiscoveryKey, json2);
		}

		public void SetUp(ISettings appSettings)
		{
			this.cache = appSettings;
		}
	}
}
