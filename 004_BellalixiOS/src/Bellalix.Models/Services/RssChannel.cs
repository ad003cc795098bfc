/*
 * RSS channel and item shapes whose lower-case property names match RSS element names. RSSChannel
 * holds its items in the item list, which stays null unless set.
 */
using System;
using System.Collections.Generic;

namespace Bellalix.Models.Services
{
    public class RSSChannel
    {
        public string title { get; set; }
        public string link { get; set;}
        public string description { get; set; }

        public List<RSSItem> item { get; set; }
    }

    public class RSSItem
    {
        public string title { get; set; }
        public string link { get; set; }
        public string guid { get; set; }
        public string description { get; set; }
        public DateTime pubDate { get; set; }
    }
}
