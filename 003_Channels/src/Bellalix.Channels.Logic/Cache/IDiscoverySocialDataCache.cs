/*
 * Cache contract for social discovery channels grouped by string key. SetData takes the grouped
 * lists together with a DataStorage, and GetSocialDataIds lists their ids.
 */
using Bellalix.Models.Channels;
using System.Collections.Generic;

namespace Bellalix.Channels.Logic.Cache
{
    public interface IDiscoverySocialDataCache : ICacheManager
    {
        IDictionary<string, IList<Channel>> DictionaryDiscoverySocial { get; }

        void SetData(IDictionary<string, IList<Channel>> dictionaryTuneMojis, DataStorage dataStorage);

        IEnumerable<string> GetSocialDataIds();
    }
}
