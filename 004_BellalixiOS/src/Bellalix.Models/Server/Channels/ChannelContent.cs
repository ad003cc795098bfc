/*
 * Data shapes for one piece of channel content from the server, plus small types for its image,
 * video, link and radio details. A ChannelContent can nest further ChannelContent items through
 * Content. MivalorAssetsCreator hands each one to an asset builder.
 */
using System;
using System.Collections.Generic;
using Bellalix.Models.Channels;

namespace Bellalix.Models.Server.Channels
{
    public class ChannelContent
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
        public string Locality { get; set; }
        public DateTime Created { get; set; }
        /// <summary>
        /// Both are nullable, so either of these dates may be absent.
        /// </summary>
        public DateTime? SeeOnDate { get; set; }
        public DateTime? StopOnDate { get; set; }
        public bool Infinite { get; set; }
        public bool Liked { get; set; }
        public int TotalLikes { get; set; }
        public int TotalViews { get; set; }
        public int? MinDistance { get; set; }
        /// <summary>
        /// Position values are nullable, so content may carry no position at all.
        /// </summary>
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public double? Altitude { get; set; }
        public MediaType ContentType { get; set; }
        public ChannelType ChannelType { get; set; }
        /// <summary>
        /// Child items of the same type, so content can form a tree.
        /// </summary>
        public IList<ChannelContent> Content { get; set; }
        public UserData User { get; set; }
        public ContentImage Image { get; set; }
        public ContentVideo Video { get; set; }
        public UrlAsset UrlAsset { get; set; }
        public PlaylistInfo PlaylistInfo { get; set; }
        public PodcastInfo PodcastInfo { get; set; }
        public RadioInfo RadioInfo { get; set; }
    }
    public class ContentImage
    {
        /// <summary>
        /// Nullable, so the orientation may be missing.
        /// </summary>
        public int? Orientation { get; set; }
    }
    public class ContentVideo
    {
        public string ImageUrl { get; set; }
    }
    public class UrlAsset
    {
        public ExternalContentType Type { get; set; }
        public string ImageUrl { get; set; }
    }
    public class RadioInfo
    {
        public long Id { get; set; }
        public IList<ImagesUrl> ImagesUrl { get; set; }
    }
}
