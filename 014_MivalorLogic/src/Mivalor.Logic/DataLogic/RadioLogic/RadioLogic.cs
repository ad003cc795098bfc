/*
 * Fetches recommended, local and trending radio channel lists from the server concurrently and
 * turns each entry into a Channel through the factory. The lists are grouped into one dictionary
 * keyed by section title and stored in the radios cache together with the given DataStorage, then
 * the discovery event is raised with the same dictionary. DiscoveryRadio reads back from the cache
 * rather than keeping its own copy.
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

namespace Mivalor.Logic.DataLogic.RadioLogic
{
    public class RadioLogic : IRadioLogic
    {
        private readonly INetworkChecker networkChecker;
        private readonly IConnectionRecommendedManager connectionRecommendedManager;
        private readonly IConnectionTrendingManager connectionTrendingManager;
        private readonly IChannelFactory channelFactory;
        private EventHandler<IDictionary<string, IList<Channel>>> onDiscoveryRadios;
        private readonly IRadiosDataCache radiosDataCache;
        private ILocalize localize;

        public RadioLogic(INetworkChecker networkChecker, IConnectionRecommendedManager connectionRecommendedManager, IChannelFactory channelFactory, IRadiosDataCache radiosDataCache, IConnectionTrendingManager connectionTrendingManager, ILocalize localize)
        {
            this.networkChecker = networkChecker;
            this.connectionRecommendedManager = connectionRecommendedManager;
            this.channelFactory = channelFactory;
            this.radiosDataCache = radiosDataCache;
            this.connectionTrendingManager = connectionTrendingManager;
            this.localize = localize;
        }

        public IDictionary<string, IList<Channel>> DiscoveryRadio { get { return radiosDataCache.DictionaryRadiosDiscovery; } }

        public async Task LoadServerDiscoveryRadio(DataStorage dataStorage)
        {
			var task1 = connectionRecommendedManager.Get(ChannelType.RADIO);
			var task2 = connectionTrendingManager.GetLocalChannels(ChannelType.RADIO);
			var task3 = connectionTrendingManager.GetTrendingChannels(ChannelType.RADIO);
			// If any of the three requests fails, the await rethrows and nothing is cached or
			// raised; once all have completed, reading Result does not block.
			await Task.WhenAll(task1, task2, task3);
            var result = ProcessRetrievedChannels(task1.Result, task2.Result, task3.Result);
            radiosDataCache.SetData(result, dataStorage);
            onDiscoveryRadios?.Invoke(this, result);
        }

        /// <summary>
        /// Sections are added in the order Recommended, Local, Global. Only the first title is
        /// localized, and the three titles must differ because Dictionary.Add throws on a duplicate
        /// key.
        /// </summary>
        private IDictionary<string, IList<Channel>> ProcessRetrievedChannels(IEnumerable<ChannelData> recommendedRadios, IEnumerable<ChannelData> localRadios, IEnumerable<ChannelData> globalRadios)
        {
            var retrievedDictionaryChannels = new Dictionary<string, IList<Channel>>();
            ProcessChannels(localize.GetString("Recommended"), recommendedRadios, retrievedDictionaryChannels);
            ProcessChannels("Local", localRadios, retrievedDictionaryChannels);
            ProcessChannels("Global", globalRadios, retrievedDictionaryChannels);
            return retrievedDictionaryChannels;
        }

        /// <summary>
        /// A null or empty channel list adds no key at all, so consumers must not expect all three
        /// sections to be present.
        /// </summary>
        private void ProcessChannels(String title, IEnumerable<ChannelData> channels, IDictionary<string, IList<Channel>> retrievedDictionaryChannels)
        {
            IList<Channel> retrievedChannels = new List<Channel>();
            if (channels != null && channels != null)
            {
                foreach (var channelData in channels)
                {
                    var channelModel = channelFactory.Create(channelData);
                    retrievedChannels.Add(channelModel);
                }
            }
            if (retrievedChannels.Any())
            {
                retrievedDictionaryChannels.Add(title, retrievedChannels);
            }
        }

        /// <summary>
        /// Explicit implementation, so handlers can only be attached through an IRadioLogic
        /// reference; the event is raised after the radios cache has been updated.
        /// </summary>
        event EventHandler<IDictionary<string, IList<Channel>>> IRadioLogic.OnDiscoveryRadio
        {
            add { onDiscoveryRadios += value; }
            remove { onDiscoveryRadios -= value; }
        }
    }
}
