/*
 * Data holder for a story: identity and text, cover image and video addresses, nullable
 * coordinates, a date and an optional visibility date. It also holds read and write access levels,
 * the main channel id and image, and a microformat type. It has no logic; callers decide what a
 * null coordinate or visibility date means.
 */
using System;

namespace Bellalix.Models.Channels
{
    public class Story
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }

        public string CoverImageUrl { get; set; }

        public string CoverVideoUrl { get; set; }

        public bool IsEditable { get; set; }

        public bool Fun { get; set; }

        public double? Longitude { get; set; }

        public double? Latitude { get; set; }

        public double? Altitude { get; set; }

        public DateTime Date { get; set; }

        public DateTime? VisibilityOnDate { get; set; }

        public AccessType ReadAccess { get; set; }

        public AccessType WriteAcces { get; set; }

        public string MainChannelId { get; set; }

        public string MainChannelImage { get; set; }

        public MicroformatType MicroformatType { get; set; }
    }
}
