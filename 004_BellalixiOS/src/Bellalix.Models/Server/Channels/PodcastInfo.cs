/*
 * Describes a podcast with an image list, an episode list and an object-typed ImageUrl, all null
 * until set. Its Episode has a string Id, unlike the long-id Episode in the podcast namespace.
 */
using System;
using System.Collections.Generic;

namespace Bellalix.Models.Server.Channels
{
    public class PodcastInfo
    {
        public string Description { get; set; }
        public IList<ImagesUrl> ImagesUrl { get; set; }
        public IList<Episode> Episodes { get; set; }
        public long Id { get; set; }
        public string Name { get; set; }
        public object ImageUrl { get; set; }

    }
    public class Episode
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public DateTime Created { get; set; }
    }

    public class ImagesUrl
    {
        public string ImageUrl { get; set; }
        public int? Size { get; set; }
    }
}
