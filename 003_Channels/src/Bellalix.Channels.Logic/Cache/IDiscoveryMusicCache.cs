/*
 * Cache contract that holds a list of music discovery channels, supplied as a whole through
 * SetData, and lists their ids.
 */
using Bellalix.Models.Channels;
using System.Collections.Generic;

namespace Bellalix.Channels.Logic.Cache
{
    public interface IDiscoveryMusicCache : ICacheManager
    {
        IList<Channel> MusicDiscovery { get; }

        void SetData(IList<Channel> musicDiscovery);

        IEnumerable<string> GetMusicDataIds();
    }
}
