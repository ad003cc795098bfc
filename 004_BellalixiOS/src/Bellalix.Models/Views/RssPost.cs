/*
 * View-side RSS post built from a channel and an item, both created empty on construction. It uses
 * Url and PublicationDate in place of the lower-case RSS element names.
 */
using System;

namespace Bellalix.Models.Views
{
    public class RssChannel
    {
        public string Title { get; set; }

        public string Url { get; set; }

        public string Description { get; set; }
    }

    public class RssItem
    {
        public string Title { get; set; }

        public string Url { get; set; }

        public string Description { get; set; }

        public DateTime PublicationDate { get; set; }
    }

    public class RssPost : PostBase
    {
        public RssPost()
        {
            Channel = new RssChannel();
            Item = new RssItem();
        }

        public RssChannel Channel { get; set; }

        public RssItem Item { get; set; }
    }
}
