/*
 * Bundles raw content gathered for a channel from several sources: channel content, YouTube,
 * Facebook, Twitter, Instagram, stories and RSS. It also carries previously built assets, a
 * subscription flag and a cancellation token. Every collection starts empty, so consumers can
 * enumerate it without null checks unless a setter replaces it with null.
 */
using System.Collections.Generic;

using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.SocialMedia.Facebook;
using Bellalix.Models.Server.SocialMedia.Instagram;
using Bellalix.Models.Server.SocialMedia.Twitter;
using Bellalix.Models.Server.SocialMedia.Youtube;
using Bellalix.Models.Services;
using System.Threading;

namespace Bellalix.Models.Channels
{
    public class RawSocialData 
    {
        public RawSocialData()
        {
            MivalorContent = new List<ChannelContent>();
            YoutubeVideos = new List<Server.SocialMedia.Youtube.Youtube>();
            FacebookPages = new List<FacebookPage>();
            Tweets = new List<Tweet>();
            InstagramProfiles = new List<InstagramProfile>();
            Stories = new List<ChannelData>();
            rssChannel = new List<RSSChannel>();
            OldAssets = new List<AssetBase>();
            // A default-constructed CancellationToken can never be cancelled; processing becomes
            // cancellable only after a caller assigns a real token.
            CancellationToken = new CancellationToken();
        }

        public string Id { get; set; }
          
        public IList<AssetBase> OldAssets { get; set; }

        public IEnumerable<ChannelContent> MivalorContent { get; set; }

        public IList<Youtube> YoutubeVideos { get; set; }

        public IList<FacebookPage> FacebookPages { get; set; }

        public IEnumerable<Tweet> Tweets { get; set; }

        public IList<InstagramProfile> InstagramProfiles { get; set; }

        public IEnumerable<ChannelData>  Stories { get; set; }

        public IList<RSSChannel> rssChannel { get; set; }

        public bool IsSubscribed { get; set; }

        public CancellationToken CancellationToken { get; set; }
    }
}
