/*
 * Discovery search results split into channels, TuneMojis and music tracks. Each sequence starts
 * as an empty list, so a search with no hits can be enumerated directly.
 */
using System.Collections.Generic;

using Bellalix.Models.Channels;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.TuneMojis;

namespace Bellalix.Models.Views
{
    public class DiscoverySearch
    {
        public DiscoverySearch()
        {
            Channels = new List<Channel>();
            Tunemojis = new List<TuneMoji>();
            MusicTracks = new List<Track>();
        }

        public IEnumerable<Channel> Channels { get; set; }

        public IEnumerable<TuneMoji> Tunemojis { get; set; }

        public IEnumerable<Track> MusicTracks { get; set; }
    }
}
