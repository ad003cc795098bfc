/*
 * Loads three TuneMoji lists from the server, groups them under section titles, stores the
 * grouping in the TuneMojis cache and raises an event with it. LoadServerTuneMojisDiscovery runs
 * the news, trending and popular requests concurrently. Once all of them finish, it passes the
 * results to ProcessRetrievedChannels, which copies each non-empty list into the dictionary
 * through ProcessChannels. Unlike the channel-based logic classes, the items are used as returned,
 * with no factory conversion and no DataStorage.
 */
using Bellalix.Channels.Logic.Cache;
using Bellalix.Models.Server.TuneMojis;
using Bellalix.ServerConnection.Managers;
using Bellalix.Services.Player;
using Bellalix.Utils.Factories;
using Bellalix.Utils.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Channel = Bellalix.Models.Channels.Channel;

namespace Mivalor.Logic.DataLogic.TuneMojis
{
	public class TuneMojisLogic : ITuneMojisLogic
	{
		INetworkChecker networkChecker;


		IConnectionChannelsManager connectionChannelsManager;
		/// <summary>
		/// Backing delegate exposed through the explicit ITuneMojisLogic event. It is raised only
		/// after the cache has been updated.
		/// </summary>
		event EventHandler<IDictionary<string, IList<TuneMoji>>> onTuneMojisRetrievedDiscovery;
		readonly ITuneMojisDataCache tuneMojisDataCache;
		public TuneMojisLogic(INetworkChecker networkChecker, IConnectionChannelsManager connectionChannelsManager, ITuneMojisDataCache tuneMojisDataCache)
		{
			this.connectionChannelsManager = connectionChannelsManager;
			this.networkChecker = networkChecker;
			this.tuneMojisDataCache = tuneMojisDataCache;
		}

		event EventHandler<IDictionary<string, IList<TuneMoji>>> ITuneMojisLogic.OnTuneMojisRetrievedDiscovery
		{
			add { onTuneMojisRetrievedDiscovery += value; }
			remove { onTuneMojisRetrievedDiscovery -= value; }
		}

		public async Task LoadServerTuneMojisDiscovery()
		{
			var tuneMojisNews = connectionChannelsManager.GetNewsTuneMojis();
			var tuneMojisTrending = connectionChannelsManager.GetTrendingTuneMojis();
			var tuneMojisPopular = connectionChannelsManager.GetPopularTuneMojis();
			// Any faulted request makes this await throw, which skips both the cache update and
			// the event. After it, .Result returns immediately.
			await Task.WhenAll(new Task[] {
				tuneMojisNews,
				tuneMojisTrending,
				tuneMojisPopular
			});
			IDictionary<string, IList<TuneMoji>> dictionaryChannels = ProcessRetrievedChannels(tuneMojisNews.Result, tuneMojisTrending.Result, tuneMojisPopular.Result);

			tuneMojisDataCache.SetData(dictionaryChannels);
			onTuneMojisRetrievedDiscovery?.Invoke(this, dictionaryChannels);
		}



		/// <summary>
		/// Reads the cache on each access instead of keeping the dictionary here.
		/// </summary>
		public IDictionary<string, IList<TuneMoji>> TuneMojisDictionary => tuneMojisDataCache.DictionaryTuneMojis;


		/// <summary>
		/// Process the retrieved channels from the server and build the channel discovery list
		/// </summary>
		IDictionary<string, IList<TuneMoji>> ProcessRetrievedChannels(IEnumerable<TuneMoji> tuneMojisNews, IEnumerable<TuneMoji> tuneMojisTrending, IEnumerable<TuneMoji> tuneMojisPopular)
		{

			IDictionary<string, IList<TuneMoji>> retrievedDictionaryChannels = new Dictionary<string, IList<TuneMoji>>();

			// News items are filed under "Recommended", trending items under "Trending Local" and
			// popular items under "Trending Global". These literal titles are the keys callers
			// see.
			ProcessChannels("Recommended", tuneMojisNews, retrievedDictionaryChannels);
			ProcessChannels("Trending Local", tuneMojisTrending, retrievedDictionaryChannels);
			ProcessChannels("Trending Global", tuneMojisPopular, retrievedDictionaryChannels);

			return retrievedDictionaryChannels;
		}
		/// <summary>
		/// Copies the items into a new list, so the stored section is not the server's enumerable,
		/// and adds the title only if at least one item exists. Example: popular returns null, so
		/// there is no "Trending Global" key.
		/// </summary>
		void ProcessChannels(string title, IEnumerable<TuneMoji> tuneMojisList, IDictionary<string, IList<TuneMoji>> retrievedDictionaryChannels)
		{
			IList<TuneMoji> listRetrievedChannels = new List<TuneMoji>();
			if (tuneMojisList != null && tuneMojisList != null)
			{
				foreach (TuneMoji tuneMoji in tuneMojisList)
				{
					listRetrievedChannels.Add(tuneMoji);
				}
			}
			if (listRetrievedChannels.Any())
			{
				retrievedDictionaryChannels.Add(title, listRetrievedChannels);
			}
		}
	}


}
