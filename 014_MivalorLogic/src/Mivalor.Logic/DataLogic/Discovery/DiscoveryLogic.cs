/*
 * Fetches social channel discovery data from the server, turns it into titled Channel lists,
 * stores them in the social discovery cache and notifies subscribers. LoadServerSocialDiscovery
 * starts the recommended, trending and local requests together and waits for all three. It then
 * hands the raw results to ProcessRetrievedChannels, which calls ProcessChannels once per section
 * to build Channel objects with the factory. The finished dictionary goes to the cache first and
 * to the event second, so the cache is updated before any handler runs. DiscoverySocial reads from
 * the cache, not from a field of this class.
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

namespace Mivalor.Logic.DataLogic.DiscoveryLogic
{
	public class DiscoveryLogic : IDiscoveryLogic
	{
		INetworkChecker networkChecker;

		IConnectionRecommendedManager connectionRecommendedManager;

		IConnectionTrendingManager connectionTrendingManager;



		IChannelFactory channelFactory;

		/// <summary>
		/// Backing delegate for the interface event. It is raised only at the end of a
		/// LoadServerSocialDiscovery call in which all three requests succeeded.
		/// </summary>
		event EventHandler<IDictionary<string, IList<Channel>>> onChannelsDiscovery;

		readonly IDiscoverySocialDataCache discoverySocialDataCache;

		ILocalize localize;

		public DiscoveryLogic(INetworkChecker networkChecker, IConnectionRecommendedManager connectionRecommendedManager, IChannelFactory channelFactory, IDiscoverySocialDataCache discoverySocialDataCache,IConnectionTrendingManager connectionTrendingManager, ILocalize localize)
		{
			this.networkChecker = networkChecker;
			this.connectionRecommendedManager = connectionRecommendedManager;
			this.channelFactory = channelFactory;
			this.discoverySocialDataCache = discoverySocialDataCache;
			this.connectionTrendingManager = connectionTrendingManager;
			this.localize = localize;

		}

		public IDictionary<string, IList<Channel>> DiscoverySocial => discoverySocialDataCache.DictionaryDiscoverySocial;

		/// <summary>
		/// Explicit interface event, so handlers subscribe through IDiscoveryLogic. The accessors
		/// forward to the private delegate.
		/// </summary>
		event EventHandler<IDictionary<string, IList<Channel>>> IDiscoveryLogic.OnChannelsDiscovery
		{
			add { onChannelsDiscovery += value; }
			remove { onChannelsDiscovery -= value; }
		}

		public async Task LoadServerSocialDiscovery(DataStorage dataStorage)
		{
			var recommendedTask = connectionRecommendedManager.Get(ChannelType.Social);
			var channelsTrendingTask = connectionTrendingManager.GetTrendingChannels(ChannelType.Social);
			var channelsTrendingLocalTask = connectionTrendingManager.GetLocalChannels(ChannelType.Social);
			// If any request faults, this await rethrows, and the cache and subscribers are left
			// untouched. Reading .Result afterwards does not block because every task has already
			// completed.
			await Task.WhenAll(new Task[] {
				recommendedTask, channelsTrendingTask, channelsTrendingLocalTask
			});
			IDictionary<string, IList<Channel>> dictionaryChannels = ProcessRetrievedChannels(recommendedTask.Result, channelsTrendingTask.Result, channelsTrendingLocalTask.Result);
			discoverySocialDataCache.SetData(dictionaryChannels, dataStorage);
			onChannelsDiscovery?.Invoke(this, dictionaryChannels);
		}

		/// <summary>
		/// Process the retrieved channels from the server and build the channel discovery list
		/// </summary>
		IDictionary<string, IList<Channel>> ProcessRetrievedChannels(IEnumerable<ChannelData> recommendedChannels, IEnumerable<ChannelData> globalChannels, IEnumerable<ChannelData> localChannels)
		{
			IDictionary<string, IList<Channel>> retrievedDictionaryChannels = new Dictionary<string, IList<Channel>>();
			// Sections are added in this order: the localized recommended title, then the local
			// section, then the global one. Dictionary.Add throws on a repeated key, so the
			// localized string must differ from the two literal titles.
			ProcessChannels(localize.GetString("Recommended"), recommendedChannels, retrievedDictionaryChannels);
			ProcessChannels("Trending Local", localChannels, retrievedDictionaryChannels);
			ProcessChannels("Trending Global", globalChannels, retrievedDictionaryChannels);
			return retrievedDictionaryChannels;
		}

		/// <summary>
		/// Converts one server list to Channel objects and adds it under title only when at least
		/// one channel came back, so a null or empty response drops the section instead of leaving
		/// an empty list. Example: recommended returns 3 items, local returns null and global
		/// returns 0, so the dictionary has a single key.
		/// </summary>
		void ProcessChannels(string title, IEnumerable<ChannelData> channels, IDictionary<string, IList<Channel>> retrievedDictionaryChannels)
		{
			IList<Channel> listRetrievedChannels = new List<Channel>();
			if (channels != null && channels != null)
			{
				foreach (ChannelData channelData in channels)
				{
					Channel channel = channelFactory.Create(channelData);
					listRetrievedChannels.Add(channel);
					
				}
			}
			if (listRetrievedChannels.Any())
			{
				retrievedDictionaryChannels.Add(title, listRetrievedChannels);
			}
		}

	}
}
