/*
 * Describes a paged search result. Its Collection holds size, limit and offset counters, and its
 * data list holds string-only Datum entries. Both start null because no constructor sets them.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Server.AudioAsset.Podcast
{
    public class Collection
    {
        public int size { get; set; }
        public int limit { get; set; }
        public int offset { get; set; }
    }

    public class Datum
    {
        public string id { get; set; }
        public string title { get; set; }
        public string slogan { get; set; }
        public string image { get; set; }
    }

    public class PodcastSearch
    {
        public Collection collection { get; set; }

        public List<Datum> data { get; set; }
    }
}
