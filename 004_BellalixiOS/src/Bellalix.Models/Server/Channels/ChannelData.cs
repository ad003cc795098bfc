/*
 * Server model of a channel: its look, flags, position, counts, access and subscription settings,
 * packages, linked social networks and content items. StoriesAssetsCreator reads Id, Name,
 * Description, Updated, IsEditable and Content from it to build a group-story asset.
 */
using System;
using System.Collections.Generic;
using Bellalix.Models.Channels;

namespace Bellalix.Models.Server.Channels
{
    public class ChannelData
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public string BackgroundImageUrl { get; set; }
        public string BackgroundColor { get; set; }
        public string CoverImageUrl { get; set; }
        public string CoverVideoUrl { get; set; }
        public bool IsEditable { get; set; }
        public bool Magazine { get; set; }
        public bool MainChannel { get; set; }
        public bool Fun { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public double? Altitude { get; set; }
        public int Order { get; set; }
        public int Followers { get; set; }
        public int NewContentItems { get; set; }
        /// <summary>
        /// Used as the story asset's Time, so it decides where the story sorts in the combined
        /// feed.
        /// </summary>
        public DateTime Updated { get; set; }
        public DateTime? VisibilityOnDate { get; set; }
        public AccessType ReadAccess { get; set; }
        public AccessType WriteAccess { get; set; }
        public ChannelType Type { get; set; }
        public SubscriptionType SubscriptionType { get; set; }
        public List<TierType> Packages { get; set; }
        public List<SocialNetwork> SocialNetworks { get; set; }
        /// <summary>
        /// May be null; the stories creator then adds the story with no child assets.
        /// </summary>
        public IList<ChannelContent> Content { get; set; }
        public UserData User { get; set; }
    }
}
