/*
 * Cache contract for TuneMoji lists grouped by string key, exposed as a dictionary and supplied as
 * a whole through SetData.
 */
using Bellalix.Models.Server.TuneMojis;
using System.Collections.Generic;

namespace Bellalix.Channels.Logic.Cache
{
    public interface ITuneMojisDataCache : ICacheManager
    {
        IDictionary<string, IList<TuneMoji>> DictionaryTuneMojis { get; }

        void SetData(IDictionary<string, IList<TuneMoji>> dictionaryTuneMojis);
    }
}
