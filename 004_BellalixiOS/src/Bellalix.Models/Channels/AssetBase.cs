/*
 * Base model for feed assets; each subclass sets Type in its own constructor. The constructor
 * fills the collections and nested objects, so a freshly built asset has no null members. Json.NET
 * writes Type as its enum name and leaves out the attached playlist.
 */
using System;
using System.Collections.Generic;

using Bellalix.Models.Server.AudioAsset;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Bellalix.Models.Channels
{
    public abstract class AssetBase
    {
        /// <summary>
        /// New assets start visible, with empty text, no images and blank User, Location and Video
        /// objects; the setters can still replace any of them with null later.
        /// </summary>
        protected AssetBase()
        {
            IsVisible = true;
            Images = new List<PostImage>();
            User = new User();
            Location = new Location();
            Content = string.Empty;
            Video = new VideoItem();

	    }

        public string Id { get; set; }

        public bool IsVisible { get; set; }

        public bool IsLiveEvent { get; set; }

		public bool IsInfinite { get; set; }

		public LiveType LiveType { get; set; }

		public DateTime Time { get; set; }

        public DateTime StartTime { get; set; }

        /// <summary>
        /// Only subclasses can set this; StringEnumConverter writes the enum member name rather
        /// than its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public AssetType Type { get; protected set; }

        public string BackgroundImageUrl { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public int LikesNumber { get; set; }

        public int ViewsNumber { get; set; }

        public bool IsLiked { get; set; }

        public int CommentsNumber { get; set; }

        public int SharesNumber { get; set; }
        
        public IList<PostImage> Images { get; set; }

        public VideoItem Video { get; set; }

        public User User { get; set; }

        public bool HasMediaContent { get; set; }

        public MediaType MediaType { get; set; }

        public Location Location { get; set; }

        public bool IsBlocked { get; set; }

        /// <summary>
        /// Json.NET skips this on both write and read, so a deserialized asset has no playlist
        /// until code assigns one.
        /// </summary>
        [JsonIgnore]
        public IAudioPlaylist PlayList { get; set; }

        public int? MinDistance { get; set; }

        public string NumberFollowers { get; set; }

    }
}
