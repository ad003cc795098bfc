/*
 * Shared base for social-network assets: it sets the asset Type to Buzz and leaves the specific
 * network to BuzzType, which each subclass sets.
 */
using System;
using System.Collections.Generic;

namespace Bellalix.Models.Channels
{
    public abstract class BuzzAsset : AssetBase
    {
        /// <summary>
        /// The URL fields start empty rather than null, and the comment list exists from the start
        /// because nothing outside can replace it.
        /// </summary>
        protected BuzzAsset()
        {
            Type = AssetType.Buzz;
            Comments = new List<SocialComment>();
            VideoUrl = string.Empty;
            PostUrl = string.Empty;
            Url = string.Empty;
        }
  
        public BuzzTypes BuzzType { get; protected set; }

        public string UserName { get; set; }

        public string UserImageUrl { get; set; }

        public string UserImageLocal { get; set; }

        public string BuzzBackgroundImageLocal { get; set; }

        public string BuzzBackgroundImageUrl { get; set; }

        public string VideoUrl { get; set; }

        public string PostUrl { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// The setter is private: callers can add to or clear this list but can never swap it for
        /// another.
        /// </summary>
        public IList<SocialComment> Comments { get; private set; }
    }
}
