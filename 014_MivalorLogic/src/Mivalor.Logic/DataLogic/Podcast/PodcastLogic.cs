/*
 * Fetches podcast discovery lists from the server, converts them into titled Channel lists,
 * records every channel in the shared DataStorage and publishes the result through the podcast
 * cache and an event. LoadServerDiscoveryPodcast starts the local, trending and recommended
 * requests concurrently and waits for all of them. ProcessRetrievedChannels then builds the
 * sections in recommended, local, global order. ProcessChannels does the per-section conversion
 * and also writes into dataStorage.Channels, so dataStorage is changed before the cache receives
 * it.
 */
using Bellalix.Channels.Logic.Cache;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.Factories;
using Bellalix.Utils.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Channel = Bellalix.Models.Channels.Channel;
namespace Mivalor.Logic.DataLogic.PodcastLogic
{
	public class PodcastLogic : IPodcastLogic
	{
		readonly INetworkChecker networkChecker;
		readonly IConnectionRecommendedManager connectionRecommendedManager;
		readonly IConnectionTrendingManager connectionTrendingManager;
		readonly IChannelFactory channelFactory;
		event EventHandler<IDictionary<string, IList<Channel>>> onDiscoveryPodcast;
		readonly IPodcastDataCache podcastDataCache;
		ILocalize localize;

		public PodcastLogic(INetworkChecker networkChecker, IConnectionRecommendedManager connectionRecommendedManager, IChannelFactory channelFactory, IPodcastDataCache podcastDataCache, IConnectionTrendingManager connectionTrendingManager, ILocalize localize)
		{
			this.networkChecker = networkChecker;
			this.connectionRecommendedManager = connectionRecommendedManager;
			this.channelFactory = channelFactory;
			this.podcastDataCache = podcastDataCache;
			this.connectionTrendingManager = connectionTrendingManager;
			this.localize = localize;

		}

		/// <summary>
		/// Reads through to the cache rather than holding its own copy.
		/// </summary>
		public IDictionary<string, IList<Channel>> DiscoveryPodcast => podcastDataCache.DictionaryPodcastDiscovery;

		event EventHandler<IDictionary<string, IList<Channel>>> IPodcastLogic.OnDiscoveryPodcast
		{
			add { onDiscoveryPodcast += value; }
			remove { onDiscoveryPodcast -= value; }
		}

		public async Task LoadServerDiscoveryPodcast(DataStorage dataStorage)
		{
			var localPodcast = connectionTrendingManager.GetLocalChannels(ChannelType.Podcast);
			var trendingPodcast = connectionTrendingManager.GetTrendingChannels(ChannelType.Podcast);
			var recommendedPodcast = connectionRecommendedManager.Get(ChannelType.Podcast);
			// A failure in any of the three requests rethrows here, so the storage, the cache and
			// the event are all left untouched.
			await Task.WhenAll(new Task[] {
				localPodcast, trendingPodcast, recommendedPodcast
			});
			// Arguments follow the parameter order local, recommended, trending. Swapping them
			// would put lists under the wrong titles.
			IDictionary<string, IList<Channel>> dictionaryChannels = ProcessRetrievedChannels(localPodcast.Result, recommendedPodcast.Result, trendingPodcast.Result, dataStorage);
			podcastDataCache.SetData(dictionaryChannels, dataStorage);
			// Subscribers get the dictionary read back from the cache after SetData, not the local
			// dictionaryChannels variable.
			onDiscoveryPodcast?.Invoke(this, podcastDataCache.DictionaryPodcastDiscovery);
		}

		/// <summary>
		/// Process the retrieved channels from the server and build the channel discovery list
		/// </summary>
		IDictionary<string, IList<Channel>> ProcessRetrievedChannels(IEnumerable<ChannelData> localPodcast, IEnumerable<ChannelData> recommendedPodcast, IEnumerable<ChannelData> trendingGlobalChannels, DataStorage dataStorage)
		{
			IDictionary<string, IList<Channel>> retrievedDictionaryChannels = new Dictionary<string, IList<Channel>>();
			ProcessChannels(localize.GetString("Recommended"), recommendedPodcast, retrievedDictionaryChannels, dataStorage);
			ProcessChannels("Local", localPodcast, retrievedDictionaryChannels, dataStorage);
			ProcessChannels("Global", trendingGlobalChannels, retrievedDictionaryChannels, dataStorage);
			return retrievedDictionaryChannels;
		}

		/// <summary>
		/// Besides building the section list, this registers each channel in dataStorage.Channels
		/// by Id. An Id already present keeps its stored object, and the new object goes only into
		/// the section list. Example: Id 42 appears in Recommended and Global, so storage holds the
		/// object created for Recommended, while Global's list holds the one created for Global.
		/// </summary>
		void ProcessChannels(string title, IEnumerable<ChannelData> channels, IDictionary<string, IList<Channel>> retrievedDictionaryChannels, DataStorage dataStorage)
		{
			IList<Channel> listRetrievedChannels = new List<Channel>();
			if (channels != null && channels != null)
			{
				foreach (ChannelData channelData in channels)
				{
					Channel channel = channelFactory.Create(channelData);
					listRetrievedChannels.Add(channel);

					// The check keeps a repeated Id, within one section or across sections, from
					// being added a second time.
					if (!dataStorage.Channels.ContainsKey(channel.Id))
					{
						dataStorage.Channels.Add(channel.Id, channel);
					}
				}
			}
			// Null or empty responses produce no key, so consumers must not assume that all three
			// titles exist.
			if (listRetrievedChannels.Any())
			{
				retrievedDictionaryChannels.Add(title, listRetrievedChannels);
			}
		}

	}
}
