/*
 * Pairs a small Episode record of id and name with a wrapper list that starts null.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Server.AudioAsset.Podcast
{
    public class Episode
    {
        public long id { get; set; }
        public string name { get; set; }
    }
    public class PodcastEpisodes
    {
        public List<Episode> podcasts { get; set; }
    }
}
