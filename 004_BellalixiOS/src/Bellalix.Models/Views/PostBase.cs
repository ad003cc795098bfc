/*
 * Common base for the view posts: identity, channel and colour data, the social network type,
 * user, timing, location, text, live flags, engagement counts and a main image. The constructor
 * creates empty text and blank User, LocationData and ImageData, so views can bind to nested
 * fields straight away. Subclasses set SocialNetworkType in their own constructors, which run
 * after this one.
 */
using System;

using Bellalix.Models.Channels;

namespace Bellalix.Models.Views
{
    public abstract class PostBase
    {
        protected PostBase()
        {
            TextData = string.Empty;
            User = new User();
            LocationData = new LocationData();
            ImageData = new ImageData();
        }

        public string Id { get; set; }

        public string ChannelId { get; set; }

        public string ChannelImage { get; set; }

        public string Color { get; set; }

        public string DarkColor { get; set; }

        public string TextColor { get; set; }

        public SocialNetworkType SocialNetworkType { get; set; }

        public User User { get; set; }

        /// <summary>
        /// Nullable, unlike the DateTime on the asset model, so a post can have no time at all.
        /// </summary>
        public DateTime? Time { get; set; }

        public DateTime? StartTime { get; set; }

        public LocationData LocationData { get; set; }

        public string TextData { get; set; }

        public string Title { get; set; }

        public string ChannelName { get; set; }

		public bool IsLive { get; set; }

		public bool IsInfinite { get; set; }

        public LiveType LiveType { get; set; }

        public string Link { get; set; }

        public bool IsSubscribed { get; set; }

        public bool IsBlocked { get; set; }

        public bool IsEditable { get; set; }

        public int Likes { get; set; }

        public bool IsLiked { get; set; }

        public int Views { get; set; }

        public int? MinDistance { get; set; }

        public ImageData ImageData { get; set; }

        public bool IsIdentityFound { get; set; }
    }
}
