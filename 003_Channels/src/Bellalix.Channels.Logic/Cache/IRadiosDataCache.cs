/*
 * Cache contract for radio discovery channels grouped by string key. SetData takes the grouped
 * lists together with a DataStorage, and GetRadiosIds lists their ids.
 */
using Bellalix.Models.Channels;
using System.Collections.Generic;

namespace Bellalix.Channels.Logic.Cache
{
    public interface IRadiosDataCache : ICacheManager
    {
        IDictionary<string, IList<Channel>> DictionaryRadiosDiscovery { get; }

        void SetData(IDictionary<string, IList<Channel>> dictionaryRadiosDiscovery, DataStorage dataStorage);

        IEnumerable<string> GetRadiosIds();
    }
}
