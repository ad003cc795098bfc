/*
 * Wraps a list of podcast lists, created empty so callers can add to it directly.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Server.AudioAsset.Podcast
{
    public class PodcastListsList
    {
        public PodcastListsList()
        {
            PodcastLists = new List<PodcastList>();
        }
        public IList<PodcastList> PodcastLists { get; set; }
    }
}
