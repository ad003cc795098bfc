/*
 * Mirrors the podcast cache for radio discovery: category names map to ordered radio channel ids
 * stored as JSON in the settings store, and the channels themselves live in DataStorage and
 * MyChannelsCache.Channels. SetUp must precede the other calls. Initialize or ResetData must
 * assign the dictionary before GetRadiosIds or DictionaryRadiosDiscovery read it.
 */
namespace Bellalix.Channels.Logic.Cache
{
	using System.Collections.Generic;
	using System.Linq;

	using Bellalix.Models.Channels;

	using Newtonsoft.Json;

	using Plugin.Settings.Abstractions;

	public class RadiosDataCache : IRadiosDataCache, ICacheManager
	{
		private ISettings cache;
		private IDictionary<string, IList<string>> dictionaryRadiosDiscovery;
		private DataStorage dataStorage;
		private const string RadiosDiscoveryKey = "radios_discovery_key";

		public IEnumerable<string> GetRadiosIds()
		{
			return this.dictionaryRadiosDiscovery.Values.SelectMany(x => x);
		}

		public IDictionary<string, IList<Channel>> DictionaryRadiosDiscovery
		{
			get
			{
				var resultDictionary = new Dictionary<string, IList<Channel>>();
				// Ids missing from the shared lookup are skipped while their category stays,
				// possibly with an empty list; a null lookup gives an empty dictionary.
				if (MyChannelsCache.Channels != null)
				{
					foreach (var keyPodcastDiscovery in this.dictionaryRadiosDiscovery.Keys)
					{
						var channels = new List<Channel>();
						foreach (var podcast in this.dictionaryRadiosDiscovery[keyPodcastDiscovery])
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
			var jsonDictonaryData = this.cache.GetValueOrDefault(RadiosDiscoveryKey, string.Empty);
			// An absent or whitespace value starts an empty dictionary instead of leaving the
			// field null.
			if (!string.IsNullOrWhiteSpace(jsonDictonaryData))
			{
				this.dictionaryRadiosDiscovery = JsonConvert.DeserializeObject<IDictionary<string, IList<string>>>(jsonDictonaryData);
			}
			else
			{
				this.dictionaryRadiosDiscovery = new Dictionary<string, IList<string>>();
			}
		}

		public void ResetData()
		{
			this.cache.AddOrUpdateValue(RadiosDiscoveryKey, string.Empty);
			this.dictionaryRadiosDiscovery = new Dictionary<string, IList<string>>();
		}

		public void SetData(IDictionary<string, IList<Channel>> dictionaryRadiosDiscovery, DataStorage dataStorage)
		{
			this.dataStorage = dataStorage;
			IDictionary<string, IList<string>> newDictionaryRadiosDiscovery = new Dictionary<string, IList<string>>();
			foreach (var key in dictionaryRadiosDiscovery.Keys)
			{
				IList<string> radios = new List<string>();
				foreach (var radio in dictionaryRadiosDiscovery[key])
				{
					radios.Add(radio.Id);
					// Only the first channel seen for an id is stored, which keeps Add from
					// throwing when a radio appears in several categories.
					if (!this.dataStorage.Channels.ContainsKey(radio.Id))
					{
						this.dataStorage.Channels.Add(radio.Id, radio);
					}

					if (!MyChannelsCache.Channels.ContainsKey(radio.Id))
					{
						MyChannelsCache.Channels.TryAdd(radio.Id, radio);
					}
				}
				newDictionaryRadiosDiscovery.Add(key, radios);
			}
			// The store is written before the field is replaced, so if serialization throws, the
			// in-memory dictionary keeps its earlier content.
			var json2 = JsonConvert.SerializeObject(newDictionaryRadiosDiscovery);
			this.cache.AddOrUpdateValue(RadiosDiscoveryKey, json2);
			this.dictionaryRadiosDiscovery = newDictionaryRadiosDiscovery;
		}

		public void SetUp(ISettings appSettings)
		{
			this.cache = appSettings;
		}
	}
}
