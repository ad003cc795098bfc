/*
 * Describes one podcast episode as an audio item. The constructor creates an empty image list and
 * sets offline to false, which is already the bool default.
 */
using System;
using System.Collections.Generic;

namespace Bellalix.Models.Server.AudioAsset.Podcast
{
    public class PodcastEpisode : IAudioItem
    {
        public PodcastEpisode()
        {
            imagesUrl = new List<AudioImageUrl>();
            offline = false;
        }
        public long id { get; set; }
        public string name { get; set; }
        public IList<AudioImageUrl> imagesUrl { get; set; }
        public bool offline { get; set; }
        public DateTime Time { get; set; }
    }
}
