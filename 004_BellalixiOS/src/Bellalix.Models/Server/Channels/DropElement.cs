/*
 * Describes a located item with a type, an owner, a position, text and styling fields, and like
 * state. Position uses double latitude, longitude, elevation and distance. TotalLikes and
 * MinDistance are nullable, so a missing value stays distinct from zero.
 */
using System;
using Bellalix.Models.Channels;

namespace Bellalix.Models.Server.Channels
{
    public class DropElement
    {
        public DropType Type { get; set; }
        public string Id { get; set; }
        public User User { get; set; }
        public string Name { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Elevation { get; set; }
        public double Distance { get; set; }
        public string Url { get; set; }
        public string BackgroundColor { get; set; }
        public string Description { get; set; }
        public DateTime Created { get; set; }
        public int? TotalLikes { get; set; }
        public int? MinDistance { get; set; }
        public bool Liked { get; set; }
    }
}
