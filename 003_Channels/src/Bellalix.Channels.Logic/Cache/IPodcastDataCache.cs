/*
 * Cache contract for podcast discovery channels grouped by string key. SetData takes the grouped
 * lists together with a DataStorage, and GetPodcastsIds lists their ids.
 */
using System.Collections.Generic;
using Bellalix.Models.Channels;

namespace Bellalix.Channels.Logic.Cache
{
    public interface IPodcastDataCache : ICacheManager
    {
        IDictionary<string, IList<Channel>> DictionaryPodcastDiscovery { get; }

        void SetData(IDictionary<string, IList<Channel>> dictionaryPodcastDiscovery, DataStorage dataStorage);

        IEnumerable<string> GetPodcastsIds();
    }
}
