/*
 * Shapes for a YouTube item: its id parts and a snippet with channel, title, description, publish
 * time and thumbnails, plus channel statistics and three thumbnail sizes that each hold a URL.
 * YoutubeVideosFactory reads VideoId, the snippet and the thumbnails, trying High down to Default.
 */
using System;

namespace Bellalix.Models.Server.SocialMedia.Youtube
{
    public class Item
    {
        public ItemId Id { get; set; }
        public Snippet Snippet { get; set; }
    }

    public class ItemId
    {
        public string ChannelId { get; set; }
        public string VideoId { get; set; }
    }

    public class Snippet
    {
        public string ChannelId { get; set; }
        public string ChannelTitle { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime PublishedAt { get; set; }
        public Thumbnails thumbnails { get; set; }
    }

    public class ItemStats
    {
        public Statistics Statistics { get; set; }
    }

    public class Statistics
    {
        public string SubscriberCount { get; set; }
    }

    public class Default
    {
        public string Url { get; set; }
    }

    public class Medium
    {
        public string Url { get; set; }
    }

    public class High
    {
        public string Url { get; set; }
    }
}
