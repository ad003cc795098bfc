/*
 * Holds podcasts under a long id; the podcast list starts empty, not null.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Server.AudioAsset.Podcast
{
    public class PodcastList
    {
        public PodcastList()
        {
            Podcasts = new List<Podcast>();
        }
        public IList<Podcast> Podcasts { get; set; }
        public long id { get; set; }
    }
}
